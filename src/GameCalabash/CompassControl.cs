/*
 * Drives an on-screen compass from the device's magnetic heading. Each frame it turns the needle
 * image and sorts the heading into four 90-degree sectors, and only the north sector tells the
 * player the game can start. The panel starts hidden.
 */
using RENNOTIA.Town.GameCalabash;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameCalabash
{
    public class CompassControl : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private Text _rotationText;
        [SerializeField]
        private Text _directionText;
        [SerializeField]
        private Image _zhen;
        [SerializeField]
        private GameObject _compass;
        #endregion

        private void Start()
        {
            _compass.SetActive(false);
        }

        private void Update()
        {
            // The panel stays as Start or its owner left it; the sensor runs only while it shows.
            Input.compass.enabled = _compass.activeSelf;

            Compass();
        }

        private void Compass()
        {
            // Negating the heading about z counter-rotates the needle, so it keeps pointing at
            // magnetic north as the device turns.
            _zhen.transform.rotation = Quaternion.Euler(0, 0, -Input.compass.magneticHeading);

            float angle = -Input.compass.magneticHeading;

            // The angle is minus the heading, and north means within 45 degrees of 0, so heading
            // 100 gives -100 (East) and heading 315 gives -315 (North).
            if (angle <= -315 || angle >= -45)
            {
                _directionText.text = "Direction: North";
                _rotationText.text = "可以开启游戏！";
            }
            else if (angle < -45 && angle >= -135)
            {
                _directionText.text = "Direction: East";
                _rotationText.text = "请面向北方启动游戏！";
            }
            else if (angle < -135 && angle >= -225)
            {
                _directionText.text = "Direction: Sorth";
                _rotationText.text = "请面向北方启动游戏！";
            }
            else if (angle < -225 && angle > -315)
            {
                _directionText.text = "Direction: West";
                _rotationText.text = "请面向北方启动游戏！";
            }
        }
    }
}
