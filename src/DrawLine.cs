/*
 * Lets the player trace a closed outline with a pen object they drag. Swipe events move this
 * object under the finger. Each 2D trigger hit on one of the outline's mark colliders adds a
 * vertex to a LineRenderer, and the marks must be hit in array order. A swipe that ends with every
 * mark hit sends the logo into the fire and turns IsFinished true, which
 * QuavezaOnFireGameController_gps polls each frame. Progress carries across separate swipes until
 * then. PrepareNewGame restores the marks, the logo and the count for another round.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    [SerializeField]
    private GameObject _fire;
    [SerializeField]
    private GameObject _logoOutline;
    [SerializeField]
    private GameObject _logo;
    [SerializeField]
    private GameObject _linePrefab;

    /// <summary>
    /// Filled in OnEnable from the active Collider2D children of the outline; the order of this
    /// array is the order in which the marks must be traced.
    /// </summary>
    private Collider2D[] _marks;//轨迹点
    private Vector3 _pointPos;
    private GameObject _line;

    private Vector3 _startPos;
    LineRenderer _drawLine;
    /// <summary>
    /// Number of marks accepted so far, which is also the LineRenderer vertex count until the
    /// closing vertex is added.
    /// </summary>
    private int _markNum;
    private bool _isFinished;
    public bool IsFinished { get { return _isFinished; } }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        Debug.Log("Enable");
        _marks = _logoOutline.GetComponentsInChildren<Collider2D>();
        // Handlers are added on enable and removed in OnDisable, so a disabled pen stops reacting
        // and is not subscribed twice when enabled again.
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }

    private void OnDisable()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    private void On_SwipeStart(Gesture gesture)
    {

        Debug.Log("SwipeStart");
        // The line is created once per round; after ShowFire or PrepareNewGame destroys it,
        // Unity's null check on the destroyed object lets the next swipe create a new one.
        if (_line == null)
        {
            _line = Instantiate(_linePrefab);
            _line.transform.SetParent(_logoOutline.transform);
            _line.transform.localPosition = transform.localPosition;
            _line.transform.localEulerAngles = new Vector3(0, 0, 0);
            _line.transform.localScale = new Vector3(2, 2, 2);
            _drawLine = _line.GetComponent<LineRenderer>();
        }

    }

    private void On_Swipe(Gesture gesture)
    {
        Debug.Log("swipe");
        // Uses the pen's current screen depth so the touch maps to a world point at the same
        // distance from the camera as the pen.
        _pointPos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        Vector3 movePos = gesture.GetTouchToWorldPoint(_pointPos.z);

        gameObject.transform.position = movePos;
    }

    private void On_SwipeEnd(Gesture gesture)
    {
        // Only a swipe that ends after every mark is hit finishes the round; otherwise the partial
        // line stays and the next swipe continues it.
        if (_marks != null && _markNum == _marks.Length)
        {
            ShowFire();
        }

    }
    /// <summary>
    /// Array position of the first mark hit; later marks must follow it in array order, wrapping at
    /// the end.
    /// </summary>
    private int index = -1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_line != null)
        {
            if (_marks != null && other.gameObject.tag == "mark")
            {


                Debug.Log(other);
                // Whichever mark is touched first becomes the start, wherever it sits in the
                // array.
                if (_markNum == 0)
                {
                    _markNum = 1;
                    for (int i = 0; i < _marks.Length; i++)
                    {
                        if (_marks[i] == other)
                        {
                            index = i;
                        }
                    }
                    // A matched collider is disabled so it cannot trigger again, and each mark
                    // adds only one vertex.
                    other.enabled = false;

                    // The vertex goes at the collider's offset in world space, which is the mark's
                    // set point rather than where the pen entered it.
                    Vector3 localPoint = new Vector3(
                        other.offset.x,
                        other.offset.y,
                        0);

                    Vector3 v = other.transform.TransformPoint(localPoint);

                    _drawLine.SetVertexCount(_markNum);

                    _drawLine.SetPosition(_markNum - 1, v);

                    _startPos = v;

                }
                else if (other == _marks[((index + _markNum) % _marks.Length)])
                {
                    // Only the mark at (index + _markNum) % length is accepted. For example, with
                    // 5 marks and start index 3, after two hits the next must be index 0; other
                    // marks are ignored.
                    _markNum++;
                    other.enabled = false;

                    Vector3 localPoint = new Vector3(
                        other.offset.x,
                        other.offset.y,
                        0);

                    Vector3 v = other.transform.TransformPoint(localPoint);

                    _drawLine.SetVertexCount(_markNum);

                    _drawLine.SetPosition(_markNum - 1, v);

                    if (_markNum == _marks.Length)
                    {
                        // After the last mark, an extra vertex at _startPos closes the loop, so 5
                        // marks give 6 vertices.
                        _drawLine.SetVertexCount(_marks.Length + 1);
                        _drawLine.SetPosition(_marks.Length, _startPos);
                    }

                }
            }
        }
    }

    private void ShowFire()
    {
        _isFinished = true;
        _fire.SetActive(true);
        ShowLogo(true);
        Destroy(_line);
        Resources.UnloadUnusedAssets();
    }

    private void ShowLogo(bool visible)
    {
         _logo.SetActive(visible);
        if (visible)
        {
            _logo.layer = _fire.layer;
            // Over 2 seconds the logo moves to the fire, fades to transparent and shrinks to zero;
            // PrepareNewGame undoes all three before the next round.
            _logo.transform.DOMove(_fire.transform.position, 2);
            _logo.transform.GetComponentInChildren<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 2);
            _logo.transform.DOScale(Vector3.zero, 2);
        }
    }

    public void PrepareNewGame()
    {
        _isFinished = false;
        _fire.SetActive(false);
   
       // Restores the position, rotation, scale and full alpha that ShowLogo's tweens changed,
       // before the logo is hidden.
       _logo.transform.localPosition = Vector3.zero;
        _logo.transform.localEulerAngles = Vector3.zero;
        _logo.transform.localScale = new Vector3(2, 2, 2);
        _logo.transform.GetComponentInChildren<SpriteRenderer>().color = new Color(1,1,1,1);

        ShowLogo(false);
        if (_line != null)
        {
            Destroy(_line);
            Resources.UnloadUnusedAssets();
        }
        if (_marks != null)
        {
            for (int i = 0; i < _marks.Length; i++)
            {
                // Marks were disabled as they were hit; re-enabling them lets them trigger again.
                _marks[i].enabled = true;
            }
            _markNum = 0;
        }
    }
}
