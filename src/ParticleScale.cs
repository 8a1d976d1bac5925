/*
 * Changes a ParticleSystem's start size and start speed by a fraction of their current values. The
 * system is looked up on the same GameObject when first needed, and both methods do nothing when
 * none is found.
 */
using UnityEngine;


///用脚本控制粒子发射器的Scale 缩放
public class ParticleScale : MonoBehaviour
{

    private ParticleSystem _particle;

    public float scaleStep=0.1f;
    /// <summary>
    /// 粒子发射器
    /// </summary>
    public ParticleSystem particle
    {
        get
        {
            if (_particle == null)
            {
                _particle = GetComponent<ParticleSystem>();
            }

            return _particle;
        }
    }
    public void UpdateScale(float mod)
    {
        if (particle == null)
        {
            return;
        }

        // The change is relative to the current value: mod 0.1 turns size 2 into 2.2, and
        // ReduceScale(0.1) after that gives 1.98, not 2.
        particle.startSize += particle.startSize * mod;
        particle.startSpeed += particle.startSpeed * mod;
    }
    /// <summary>
    /// 减小粒子大小
    /// </summary>
    /// <param name="mod">倍数</param>
    public void ReduceScale(float mod)
    {
        if (particle == null)
        {
            return;
        }

        particle.startSize -= particle.startSize * mod;
        particle.startSpeed -= particle.startSpeed * mod;
    }


}
