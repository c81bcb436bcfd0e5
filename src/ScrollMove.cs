/*
 * Scrolls the main camera vertically by drag, lets it coast after release, and bounces it back
 * when it passes dragMinY or dragMaxY. Pointer positions come from otherCamera, so drag distances
 * are measured in that camera's world space, not the moving main camera's. Horizontal swipes reach
 * BeltScroll.touchAccelerate as new peaks, as 0 on weaker frames and as -1 on release. init relies
 * on Awake having cached the camera transform.
 */
using UnityEngine;
using DG.Tweening;

public class ScrollMove : MonoBehaviour
{

    [HideInInspector]
    public float dragMinY;
    [HideInInspector]
    public float dragMaxY;
    public float dragOffsetY = 0.8f;
    private float accelerateOffsetX = 0.08f;
    public float dragXscale = 5;
    public float maxAccelerateX = 5;
    private Vector2 touchWorldPos, preTouchWorldPos;
    private bool accelerateX;
    private float curDragOffsetY;
    private float deltaY, deltaX, preDeltaX;
    private bool isDrag;
    private bool autoMove;
    private int moveDir = 1;
    public float autoMoveSpeed = 10;
    public float scaleSpeed = 0.5f;
    public float maxSpeed = 2f;
    private Sequence seqTween;
    private Camera mainCamera;
    [HideInInspector]
    public Transform mainCameraTr;
    public Camera otherCamera;
    private void Awake()
    {
        mainCamera = Camera.main;
        mainCameraTr = mainCamera.transform;
    }

    public void init(float dragMinY, float dragMaxY,float curPosY)
    {
        this.dragMaxY = dragMaxY;
        this.dragMinY = dragMinY;
        // Sets x and z to 0 as well as placing the camera at curPosY, then lets BeltScroll update
        // what is in view.
        mainCameraTr.position = new Vector3(0, curPosY, 0);
        BeltScroll.getInst().checkInCameraView(mainCameraTr.position.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameMgr.getInst().canControl)
        {
            return;
        }
        if (Config.isInShopPanel)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            if (seqTween != null)
            {
                Debug.Log(">>>>>>>>>>>>>>>>>kill");
                // Completing the bounce, rather than just stopping it, leaves the camera on the
                // bound before the clamp below runs.
                DOTween.Kill(998, true);
                seqTween = null;
            }
            checkOutline();
            touchWorldPos = preTouchWorldPos = otherCamera.ScreenToWorldPoint(Input.mousePosition);
            isDrag = false;
            curDragOffsetY = 0;
            autoMove = false;
            preDeltaX = 0;
        }
        if (Input.GetMouseButton(0))
        {
            touchWorldPos = otherCamera.ScreenToWorldPoint(Input.mousePosition);
            deltaY = touchWorldPos.y - preTouchWorldPos.y;
            // The value is scaled, then capped only from above. Moving 0.5 units right gives 2.5,
            // and 1.2 gives 6, capped to 5. Leftward values stay negative and never trigger
            // acceleration.
            deltaX = (touchWorldPos.x - preTouchWorldPos.x) * dragXscale;
            deltaX = deltaX > maxAccelerateX ? maxAccelerateX : deltaX;
            curDragOffsetY += deltaY;
            // This is a dead zone: scrolling starts only once the summed vertical movement since
            // the press exceeds dragOffsetY. For example, 0.3 per frame passes 0.8 on the third
            // frame. Scrolling then stays on until the next press.
            if (Mathf.Abs(curDragOffsetY) > dragOffsetY)
            {
                isDrag = true;
            }
            if (isDrag)
            {
                // Subtracting deltaY moves the camera against the pointer, so the content follows
                // it.
                mainCameraTr.position = new Vector2(mainCameraTr.position.x, mainCameraTr.position.y - deltaY);
                BeltScroll.getInst().checkInCameraView(mainCameraTr.position.y);
                checkOutline(true);
            }
            preTouchWorldPos = touchWorldPos;
            // A value is reported only when it beats both 0.08 and the previous peak, so each
            // report is a new maximum.
            if (deltaX > accelerateOffsetX && deltaX > preDeltaX)
            {
                accelerateX = true;
                preDeltaX = deltaX;
                BeltScroll.getInst().touchAccelerate(deltaX, new Vector2(0, mainCameraTr.position.y) + touchWorldPos);
            }
            else
            {
                if (accelerateX)
                {
                    BeltScroll.getInst().touchAccelerate(0, touchWorldPos);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (accelerateX)
            {
                BeltScroll.getInst().touchAccelerate(-1, touchWorldPos);
                BeltScroll.getInst().dragAccelerateMouseUp();
                GameMgr.getInst().dragNum++;
            }
            if (isDrag)
            {
                autoMove = true;
                // The fling continues the last frame's motion, so a positive deltaY gives moveDir
                // -1. Its speed is half the last step, capped at maxSpeed, so a 0.6 step coasts
                // from 0.3.
                moveDir = deltaY > 0 ? -1 : 1;
                deltaY = Mathf.Abs(deltaY) * scaleSpeed;
                if (deltaY > maxSpeed)
                {
                    deltaY = maxSpeed;
                }
            }
            preDeltaX = 0;
            deltaX = 0;
            accelerateX = false;
        }
        if (autoMove)
        {
            if (deltaY > 0)
            {
                // The step shrinks by autoMoveSpeed per second, down to 0. At 10 and 60 fps that
                // is about 0.17 per frame, so a 0.3 step lasts two frames.
                deltaY -= Time.deltaTime * autoMoveSpeed;
                if (deltaY < 0)
                {
                    deltaY = 0;
                }
                // Coasting can carry the camera past a bound, where checkOutline starts a bounce
                // and ends autoMove.
                mainCameraTr.position = new Vector2(mainCameraTr.position.x, mainCameraTr.position.y + deltaY * moveDir);
                BeltScroll.getInst().checkInCameraView(mainCameraTr.position.y);
                checkOutline(true);
            }
            else
            {
                autoMove = false;
            }
        }
    }

    void checkOutline(bool ation = false)
    {
        if (ation)
        {
            // One bounce at a time: a drag past the bound starts it again each frame.
            DOTween.Kill(998);
            if (mainCameraTr.position.y < dragMinY)
            {
                autoMove = false;
                // The sequence overshoots by the current deltaY and then returns. At y -0.2, with
                // dragMinY 0 and deltaY 0.3, the camera goes to -0.3 and back to 0, and the
                // callback snaps it exactly there.
                seqTween = DOTween.Sequence()
                .Append(mainCameraTr.DOMoveY(dragMinY - Mathf.Abs(deltaY), 0.45f)).SetEase(Ease.InSine)
                .Append(mainCameraTr.DOMoveY(dragMinY, 0.35f)).SetEase(Ease.OutSine)
                .AppendCallback(() =>
                {
                    mainCameraTr.position = new Vector2(mainCameraTr.position.x, dragMinY);
                });
                seqTween.SetId(998);
            }
            else if (mainCameraTr.position.y > dragMaxY)
            {
                seqTween = DOTween.Sequence()
                .Append(mainCameraTr.DOMoveY(dragMaxY + Mathf.Abs(deltaY), 0.45f)).SetEase(Ease.InSine)
                .Append(mainCameraTr.DOMoveY(dragMaxY, 0.35f)).SetEase(Ease.OutSine)
                .AppendCallback(() =>
                {
                    mainCameraTr.position = new Vector2(mainCameraTr.position.x, dragMaxY);
                });

                seqTween.SetId(998);
                autoMove = false;
            }
        }
        else
        {
            // Without the flag, the camera is clamped straight onto the bound with no animation;
            // Update does this on a press.
            if (mainCameraTr.position.y < dragMinY)
            {
                autoMove = false;
                mainCameraTr.position = new Vector2(mainCameraTr.position.x, dragMinY);
            }
            else if (mainCameraTr.position.y > dragMaxY)
            {
                mainCameraTr.position = new Vector2(mainCameraTr.position.x, dragMaxY);
                autoMove = false;
            }
        }

    }
}
