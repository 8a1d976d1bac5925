/*
 * Points an on-screen arrow at a target that the camera cannot currently see. Each frame Update
 * refreshes four corner points of a rectangle lying planeDistance in front of the camera through
 * SetCameraCorners. It then tests the target against the viewport and hides the arrow model when
 * the target is inside. Otherwise it turns the arrow toward the target's offset across the
 * camera's forward axis. It then places the arrow where that direction meets the rectangle's edge.
 * Awake must have fetched the Camera before Update runs, and the debug primitives that
 * SetCameraCorners moves exist only when _isDebug was set at Start.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class RotationTips : MonoBehaviour
    {
        public Transform _arrowTsfm;//提示箭头Prefab
        public Transform _mainCameraTsfm;//主摄像机(AR Camera)
        public Transform _targetPoint;//目标点
        public GameObject _arrowModel;
        public bool _isDebug = true;//是否开启日志调试


        /// <summary>
        /// Taken from _mainCameraTsfm in Awake, so that transform must carry a Camera; the new
        /// modifier hides the inherited Component.camera member.
        /// </summary>
        private new Camera camera;
        /// <summary>
        /// Used as the z of viewport points, which ViewportToWorldPoint reads as world distance in
        /// front of the camera, so the four corners lie on a plane 27 units ahead.
        /// </summary>
        private float planeDistance = 27f;//摄像机剪加面距离摄像机位置的(depth+near)值
        private GameObject leftTopBall;//左上球体(Debug用模型)
        private GameObject rightTopBall;//右上球体(Debug用模型)
        private GameObject leftBottomBall;//左下球体(Debug用模型)
        private GameObject rightBottomBall;//右下球体(Debug用模型)
        /// <summary>
        /// The four corners are overwritten by SetCameraCorners at the start of every Update that
        /// has a target, before any width, height or edge math reads them.
        /// </summary>
        private Vector3 leftTop=Vector3.zero;
        private Vector3 rightTop=Vector3.zero;
        private Vector3 leftBottom=Vector3.zero;
        private Vector3 rightBottom=Vector3.zero;
        /// <summary>
        /// Scratch viewport coordinate reused for each of the four corner conversions.
        /// </summary>
        private Vector3 viewportTemp=Vector3.zero;

        private void Awake()
        {
            // Runs before Start and Update, so camera is ready by the first frame.
            camera = _mainCameraTsfm.GetComponent<Camera>();
        }

        // Use this for initialization
        void Start()
        {
            if (_isDebug)
            {
                // Four different primitive shapes are used so each corner marker can be told apart
                // in the scene.
                leftTopBall = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                rightTopBall = GameObject.CreatePrimitive(PrimitiveType.Cube);
                leftBottomBall = GameObject.CreatePrimitive(PrimitiveType.Capsule);
                rightBottomBall = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // With no target, nothing is updated and the arrow keeps whatever active state and
            // position it had.
            if (!_targetPoint)
            {
                return;
            }
            // Corners must be current before the edge math below, since the camera may have moved
            // since the last frame.
            SetCameraCorners();
            var v = camera.WorldToViewportPoint(_targetPoint.position);

            // Viewport x and y inside (0,1) mean the point falls within the screen rectangle, and
            // z > 0 means it is in front; a point behind the camera can still land inside x,y,
            // which the z test rejects, and a target exactly on an edge counts as not visible.
            bool isVisable = (v.z > 0 && v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1);

            // The arrow model is shown only while the target is off screen.
            _arrowModel.SetActive(!isVisable);

            if (isVisable)
            {
                return;//摄像机视锥内能看到目标点，不需要箭头指引
            }

            //摄像机到目标点的方向，投影到（摄像机正前方方向）得出一个点，用于计算箭头的指向
            var posAtForwardDirection = _mainCameraTsfm.forward * planeDistance;

            //目标点距离摄像机的距离
            float disT = Vector3.Distance(_mainCameraTsfm.position, _targetPoint.position);

            //摄像机到目标点的方向
            var camToTargetPos = _targetPoint.position - _mainCameraTsfm.position;

            //camToTargetPos在摄像机正前方方向投影得到（projectPos）
            var projectPos = Vector3.Project(camToTargetPos, _mainCameraTsfm.forward);

            //camToTargetPos在摄像机正前方方向投影得到(projectPos)在世界坐标的实际位置
            var pos = _mainCameraTsfm.position + projectPos;//摄像机正前方方向投影得到其在世界坐标位置 

            //此时目标的方向到摄像机到目标点的方向投影后差值得到（arrowPos）即当前目标的相对位置
            var arrowPos = _targetPoint.position - pos;
            
            // arrowPos is camera-to-target with its forward component removed; e.g. camera at
            // origin looking +z, target at (5,0,10): projection (0,0,10), pos (0,0,10), arrowPos
            // (5,0,0), so the arrow points to screen right.
            _arrowTsfm.forward = arrowPos;//让箭头朝向当前目标相对位置
            
            var angles = _arrowTsfm.localEulerAngles;
            // Setting forward rotates with world up and can leave a roll; zeroing local z keeps
            // the arrow upright in its parent.
            if (angles.z != 0)//让箭头Z轴保持不旋转
            {
                _arrowTsfm.localRotation = Quaternion.Euler(new Vector3(_arrowTsfm.localEulerAngles.x, _arrowTsfm.localEulerAngles.y, 0f));
            }

            // Width and height of the corner rectangle, e.g. 16 by 9 gives angle2 = atan(9/16) ≈
            // 29.4°, the angle of its diagonal from horizontal.
            float width = Vector3.Distance(leftTop, rightTop);//摄像机近截面宽度
            float height = Vector3.Distance(leftTop, leftBottom);//摄像机近截面高度
            //近截面宽高比的夹角
            float angle2 = Mathf.Atan(height / width) * Mathf.Rad2Deg;
            //近截面宽高比在世界坐标系下的方向向量
            Vector3 widthV = (rightTop - leftTop).normalized;
            // widthV points to screen right and heightV to screen up, both in world space.
            Vector3 heightV = (rightTop - rightBottom).normalized;

            //计算出当前箭头方向(_arrowTsfm.forward)与近截面宽高比在世界坐标系下的方向向量(widthV,heightV)的夹角
            var angle3 = Vector3.Angle(_arrowTsfm.forward, widthV);
            // angle3 (0–180) is the arrow's angle from screen right and angle4 from screen up;
            // angle4 below 90 means the upper half, above 90 the lower half.
            var angle4 = Vector3.Angle(_arrowTsfm.forward, heightV);

            //近截面与箭头提示的交点
            Vector3 insertPos = Vector3.zero;
            //Debug用
            if (_isDebug)
            {
                // Logs the two angles each frame while debugging.
                Debug.Log("AngleRight:" + angle3 + "   AngleUp:" + angle4);
            }

            // The branches below compare angle with angle2: a larger angle means the direction
            // leaves the rectangle through the top or bottom edge, a smaller one through a side
            // edge.
            float angle = angle3;//取箭头方向右方向相对于近截面的夹角

            //由于angle3只能描述第一象限(angle3>0 & angle4<90).
            //故:其他象限需要转换成angle4角等于0时的式子
            if (angle > 0 && angle < 90)
            {
                // Right half: angle is already measured from screen right.
                angle = angle3;
                if (angle4 > 0 && angle4 < 90)
                {
                    //下上>><<<<
                    if (angle > angle2)
                    {
                        // Upper right, top edge: offset right from the top midpoint is
                        // tan(90-angle)·height/2; e.g. angle 60, height 9: tan30·4.5 ≈ 2.6.
                        float width3 = ((Mathf.Tan((90 - angle) * Mathf.Deg2Rad)) * (height / 2));
                        insertPos = Vector3.Lerp(leftTop, rightTop, 0.5f) + width3 * (rightTop - leftTop).normalized;
                    }
                    else if (angle < angle2)
                    {
                        // Upper right, right edge: offset up from the right midpoint is
                        // tan(angle)·width/2; e.g. angle 20, width 16: tan20·8 ≈ 2.9.
                        float height3 = ((Mathf.Tan(angle * Mathf.Deg2Rad)) * (width / 2));
                        insertPos = Vector3.Lerp(rightBottom, rightTop, 0.5f) + height3 * (rightTop - rightBottom).normalized;
                    }
                }
                else if (angle4 > 90 && angle4 < 180)
                {
                    //上下><<<<
                    if (angle > angle2)
                    {
                        // Lower right, bottom edge: same offset as the top case, measured right
                        // from the bottom midpoint.
                        float width3 = ((Mathf.Tan((90 - angle) * Mathf.Deg2Rad)) * (height / 2));
                        insertPos = Vector3.Lerp(leftBottom, rightBottom, 0.5f) + width3 * (rightBottom - leftBottom).normalized;
                    }
                    else if (angle < angle2)
                    {
                        float height3 = ((Mathf.Tan(angle * Mathf.Deg2Rad)) * (width / 2));
                        // Lower right, right edge: offset measured downward from the right
                        // midpoint.
                        insertPos = Vector3.Lerp(rightTop, rightBottom, 0.5f) + height3 * (rightBottom - rightTop).normalized;
                    }
                }
            }
            else if (angle > 90 && angle < 180)
            {
                // Left half: angle is re-measured from screen left so the same formulas apply
                // mirrored; e.g. angle3 150 gives 30.
                angle = 180 - angle3;
                if (angle4 > 0 && angle4 < 90)
                {
                    //上下<<<<
                    if (angle > angle2)
                    {
                        float width3 = ((Mathf.Tan((90 - angle) * Mathf.Deg2Rad)) * (height / 2));
                        // Upper left, top edge: offset measured leftward from the top midpoint.
                        insertPos = Vector3.Lerp(leftTop, rightTop, 0.5f) + width3 * (leftTop - rightTop).normalized;
                    }
                    else if (angle < angle2)
                    {
                        float height3 = ((Mathf.Tan(angle * Mathf.Deg2Rad)) * (width / 2));
                        // Upper left, left edge: offset measured upward from the left midpoint.
                        insertPos = Vector3.Lerp(leftBottom, leftTop, 0.5f) + height3 * (leftTop - leftBottom).normalized;
                    }
                }
                else if (angle4 > 90 && angle4 < 180)
                {
                    //下上<<<<
                    if (angle > angle2)
                    {
                        float width3 = ((Mathf.Tan((90 - angle) * Mathf.Deg2Rad)) * (height / 2));
                        // Lower left, bottom edge: offset measured leftward from the bottom
                        // midpoint.
                        insertPos = Vector3.Lerp(leftBottom, rightBottom, 0.5f) + width3 * (leftBottom - rightBottom).normalized;
                    }
                    else if (angle < angle2)
                    {
                        float height3 = ((Mathf.Tan(angle * Mathf.Deg2Rad)) * (width / 2));
                        // Lower left, left edge: offset measured downward from the left midpoint.
                        insertPos = Vector3.Lerp(leftBottom, leftTop, 0.5f) + height3 * (leftBottom - leftTop).normalized;
                    }
                }
            }
            else if (angle == 90)
            {
                //>|<
                if (angle4 == 180)
                {
                    //<<
                    //><
                    insertPos = Vector3.Lerp(leftBottom, rightBottom, 0.5f);
                }
                // Exactly vertical directions snap to the top or bottom midpoint.
                if (angle4 == 0)
                {
                    //>>
                    //<<
                    insertPos = Vector3.Lerp(leftTop, rightTop, 0.5f);
                }
            }
            else if (angle == 180)
            {
                //>>
                //<<
                if (angle4 == 0)
                {
                    // Exact-angle cases place the arrow at the top midpoint or the left midpoint.
                    insertPos = Vector3.Lerp(leftTop, rightTop, 0.5f);
                }
                if (angle4 == 90)
                {
                    insertPos = Vector3.Lerp(leftTop, leftBottom, 0.5f);
                }
            }
            else if (angle == 0)
            {
                if (angle4 == 90)
                {
                    // Straight right snaps to the right edge midpoint.
                    insertPos = Vector3.Lerp(rightTop, rightBottom, 0.5f);
                }
            }
            // When no branch matched, such as an angle exactly equal to angle2 or angle4 exactly
            // 90 inside the quadrant branches, insertPos is still Vector3.zero, the world origin.
            _arrowTsfm.position = insertPos;
        }

        /// <summary>
        /// Converts viewport corners (0,1), (1,1), (0,0) and (1,0) at depth planeDistance to world
        /// points, giving the rectangle used by Update's edge math.
        /// </summary>
        private void SetCameraCorners()
        {
            //计算出近截面左上，右上，左下，右下位置
            viewportTemp.Set(0, 1, planeDistance);
            leftTop = camera.ViewportToWorldPoint(viewportTemp);
            viewportTemp.Set(1, 1, planeDistance);
            rightTop = camera.ViewportToWorldPoint(viewportTemp);
            viewportTemp.Set(0, 0, planeDistance);
            leftBottom = camera.ViewportToWorldPoint(viewportTemp);
            viewportTemp.Set(1, 0, planeDistance);
            rightBottom = camera.ViewportToWorldPoint(viewportTemp);

            // Moves the marker primitives made in Start onto the corners.
            if (_isDebug)
            {
                //Debug用
                leftTopBall.transform.position = this.leftTop;
                rightTopBall.transform.position = this.rightTop;
                leftBottomBall.transform.position = this.leftBottom;
                rightBottomBall.transform.position = this.rightBottom;
            }
        }
    }
}
