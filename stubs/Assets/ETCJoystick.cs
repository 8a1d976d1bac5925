// Working replacement for Easy Touch Controls' joystick: Move(v) holds the stick at v (x, y in -1..1) until Release();
// while held, each frame sets the enabled axes' axisValue (a disabled axis reads 0) and raises onMove with them.
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ETCAxis
{
    public bool enable = true;
    public float axisValue;
}

public class ETCJoystick : MonoBehaviour
{
    [Serializable] public class OnMoveHandler : UnityEvent<Vector2> { }

    public OnMoveHandler onMove = new OnMoveHandler();
    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();
    private Vector2 _stick;

    /// <summary>The user holds the stick at this position (Vector2.zero is the same as Release).</summary>
    public void Move(Vector2 stick) { _stick = Vector2.ClampMagnitude(stick, 1f); Apply(); }
    public void Release() { _stick = Vector2.zero; Apply(); }

    private void Apply()
    {
        axisX.axisValue = axisX.enable ? _stick.x : 0f;
        axisY.axisValue = axisY.enable ? _stick.y : 0f;
    }

    private void Update()
    {
        if (_stick == Vector2.zero) return;
        Apply();
        onMove.Invoke(new Vector2(axisX.axisValue, axisY.axisValue));
    }

    internal override void ResetEngineState()
    {
        base.ResetEngineState();
        axisX = new ETCAxis { enable = axisX.enable };
        axisY = new ETCAxis { enable = axisY.enable };
    }
}
