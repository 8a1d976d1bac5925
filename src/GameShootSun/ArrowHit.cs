/*
 * Flies a launched arrow along a hand-integrated arc rather than through physics. HandleShoot
 * places it in front of the camera's second child and builds a launch velocity from the camera's
 * pitch and yaw. Update then adds gravity speed over elapsed time, moves the arrow and tilts its
 * nose to match. Trigger contacts go to the hit callback, and after deadTimer seconds the arrow
 * goes to the destroy callback, so the seven-argument Init must supply both before a shot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Town.GameShootSun
{
    public class ArrowHit : MonoBehaviour
    {
        private UnityAction<GameObject, GameObject> _handler;
        private UnityAction<GameObject> _handlerDestory;

        [SerializeField]
        private GameObject _trailEffect;

        bool isShoot;
        float dTime;
        /// <summary>
        /// Seconds of flight before the destroy callback runs; dTime keeps growing, so the callback
        /// is called every frame past this until the arrow is removed or RecycleArrow resets dTime.
        /// </summary>
        float deadTimer = 4;
          
        float Power = 10;
        float Gravity = -5;

        private Vector3 MoveSpeed = Vector3.zero;
        private Vector3 GritySpeed = Vector3.zero;

        private Vector3 currentAngle;
        private Vector3 tempAngle;

        Transform _heroCamera;

        float maxSpeed;
        [HeaderAttribute("ArrowProperty")]
        private float maxDistance = 50;
        float offsetShootHeight;
        float flyTime = 2;
        Material m_LineMat;
        private float timer;
        private float tempAngleX;

        public List<Vector3> m_List = new List<Vector3>();
        public List<Vector3> tempm_List = new List<Vector3>();

        private void Update()
        {
            if (isShoot)
            {
                dTime += Time.deltaTime;
                if (dTime>deadTimer)
                {
                    _handlerDestory(this.gameObject);
                }

                // Gravity speed is v = g·t, recomputed from total flight time rather than
                // accumulated: Gravity -5 after 2 s gives -10, added to the fixed launch velocity.
                GritySpeed.y = Gravity * dTime;
                transform.position += (MoveSpeed + GritySpeed) * Time.deltaTime;
                
                // Pitch follows the current vertical speed over Power so the arrow noses down as
                // it falls; negated because a positive X rotation in Unity tips the forward axis
                // downward. Once it falls faster than Power it points straight down.
                currentAngle.x = -1 * Mathf.Asin(Mathf.Clamp((MoveSpeed.y + GritySpeed.y) / Power, -1f, 1f)) * Mathf.Rad2Deg;
                // Only pitch changes in flight; yaw and roll stay as they were captured at launch.
                transform.localEulerAngles = new Vector3(currentAngle.x, tempAngle.y, tempAngle.z);
            }
        }

        public void Init(UnityAction<GameObject, GameObject> handler, Transform heroCamera)
        {
            _handler = handler;
            _heroCamera = heroCamera;
        }

        public void Init(UnityAction<GameObject, GameObject> handler, UnityAction<GameObject> handlerDestory,
            Transform heroCamera, float maxSpeed,float flyTime,float Gravity,float offsetShootHeight)
        {
            _handler = handler;
            _handlerDestory = handlerDestory;
            _heroCamera = heroCamera;
            this.maxSpeed = maxSpeed;
            this.flyTime = flyTime;
            this.Gravity = Gravity;
            this.offsetShootHeight = offsetShootHeight;
        }

        /// 如何获得需要抛物线的初速度?
        // 思路：我们可以先手动给定射出物在水平方向上参照无阻力和有阻力两种情况的速度(一般设定无阻力时的射出物最大速度),
        //然后如何得到最大速度向量呢？可以使用欧拉角先算出z轴偏转角度，然后根据偏转角度和最大速度得出摄像机水平面前方向量
       // 然后再根据此时竖直方向偏转的角度乘上竖直方向初速度得出总的最大速度向量
        /// 如何计算此时射出物的速度方向？
        public void HandleShoot(int velocity, Transform shootPoint)
        {
            // Example: velocity 5 with maxSpeed 25 gives Power 20; with maxSpeed 10, Power equals
            // the velocity.
            Power = velocity+(maxSpeed-10);
            transform.SetParent(null);
            _trailEffect.SetActive(true);

            // Unity fires trigger events only when one side of the contact has a Rigidbody; its
            // gravity is off because Update applies its own.
            if (GetComponent<Rigidbody>() == null)
            {
                gameObject.AddComponent<Rigidbody>().useGravity = false;
            }
            // Shrinks offsetShootHeight in place before it is used for the spawn point below.
            GetOffsetHeight(velocity);

            transform.position = _heroCamera.GetChild(1).position + _heroCamera.GetChild(1).forward * 0.5f
                - _heroCamera.GetChild(1).up * offsetShootHeight;
            // Both angle copies come from this launch rotation: currentAngle has its pitch
            // rewritten each frame, while tempAngle keeps yaw and roll.
            transform.rotation = Quaternion.LookRotation(_heroCamera.GetChild(1).forward);
            currentAngle = transform.localEulerAngles;
            tempAngle = transform.localEulerAngles;

            MoveSpeed = transform.forward * Power;

            MoveSpeed = GetDir();

            isShoot = true;
        }

        public void RecycleArrow()
        {
            _trailEffect.SetActive(false);
            // Clearing isShoot and dTime stops Update from moving the arrow and gives a reused
            // arrow a fresh lifetime.
            isShoot = false;
            dTime = 0;
        }

        private void OnTriggerEnter(Collider sun)
        {
            if (_handler != null)
            {
                _handler(this.gameObject, sun.gameObject);
            }
        }

        // 04.10由于调试，发现这样的话如果速度有大小差异的话，会导致射出物在出射之后位置变化，
        // 也就是会与初始位置发生很大变化具体原因是跟offsetShootHeight的变化有关，原先没设置才会修改，
        // 现在改成速度影响偏移量，应该能够自动与射出物的位置发生一致
        public float GetOffsetHeight(float velocity)
        {
           // Scales the offset by (1 - velocity/10): an offset of 0.2 at velocity 5 becomes 0.1,
           // velocity 10 gives 0, and faster shots go negative, which raises the spawn point. The
           // field changes in place, so repeated calls compound.
           offsetShootHeight -= velocity * offsetShootHeight / 10;
            return offsetShootHeight;
        }

        /// <summary>
        /// 获得摄像机方向合速度,测试查看最大速度
        /// 获取当前水平方向速度，轨迹跳转带物体运动方向
        /// </summary>
        /// <returns></returns>
        public Vector3 GetDir()
        {
            float x = 0;
            float y = 0;
            float z = 0;
            // GetMaxSpeedY must run first because it sets tempAngleX, which the x and z parts
            // read.
            y = GetMaxSpeedY();
    
            x = GetMaxSpeedX();
            z = GetMaxSpeedZ();
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// 计算摄像机合速度中的y速度
        /// </summary>
        /// <returns></returns>
        public float GetMaxSpeedY()
        {
            // Maps the camera's 0 to 360 pitch to a signed elevation that is positive when looking
            // up: 330 becomes 30, 30 becomes -30, and 270 is straight up.
            if (_heroCamera.eulerAngles.x == 0 || _heroCamera.eulerAngles.x == 360)
            {
                tempAngleX = 0;
            }
            else if (_heroCamera.eulerAngles.x <= 90)
            {
                tempAngleX = -_heroCamera.eulerAngles.x;
            }
            else if (_heroCamera.eulerAngles.x < 270)
            {
                tempAngleX = _heroCamera.eulerAngles.x - 360;
            }
            else if (_heroCamera.eulerAngles.x == 270)
            {
                tempAngleX = 90;
            }
            else
            {
                tempAngleX = 360 - _heroCamera.eulerAngles.x;
            }
            // Vertical part of Power; an elevation of 30 gives Power × 0.5.
            return Power * Mathf.Sin(tempAngleX * (Mathf.PI / 180));
        }

        /// <summary>
        /// 计算摄像机合速度中的x速度
        /// </summary>
        /// <returns></returns>
        public float GetMaxSpeedX()
        {
            float tempSpeed = 0;
            // The horizontal part Power·cos(elevation) is split by yaw: at yaw 90 all of it goes
            // to x, and at yaw 0 all of it goes to z through GetMaxSpeedZ.
            tempSpeed += Power * Mathf.Cos(tempAngleX * (Mathf.PI / 180));
   
            if (tempSpeed != 0)
            {
                tempSpeed *= Mathf.Sin(_heroCamera.eulerAngles.y * (Mathf.PI / 180));
            }
           
            return tempSpeed;
        }

        /// <summary>
        /// 计算摄像机合速度中的z速度
        /// </summary>
        /// <returns></returns>
        public float GetMaxSpeedZ()
        {
            float tempSpeed = 0;
            tempSpeed += Power * Mathf.Cos(tempAngleX * (Mathf.PI / 180));
            tempSpeed *= Mathf.Cos(_heroCamera.eulerAngles.y * (Mathf.PI / 180));
            return tempSpeed;
        }
    }
}
