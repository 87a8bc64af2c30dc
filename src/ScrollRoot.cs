/*
 * Horizontal carousel. Nodes are laid out under this transform every CellGap units along local x,
 * and the whole root moves along x. The node in the centre has index round(-x / CellGap). Update
 * reports changes of that index through onExit and then onEnter. Drag input moves the root
 * directly, with damping past either end. Releasing a drag projects an inertia offset, then tweens
 * to the nearest node. MoveToIndex jumps or tweens straight to a node.
 */
using DG.Tweening;
using UnityEngine;

public class ScrollRoot : MonoBehaviour
{
    public float CellGap = 2f;
    public float ScrollFactor = 9f;
    public float InertiaForce = 10f;
    public float SelectedScale = 2f;

    private int mNodeCount;
    /// <summary>
    /// -1 means no node has been entered yet, so the first onEnter gets no matching onExit.
    /// </summary>
    private int mLastEnterIndex = -1;
    /// <summary>
    /// Set before mNodeCount is incremented, so after the last AddNode it equals the last node's x,
    /// (count-1)*CellGap.
    /// </summary>
    private float mTotalLength;
    private Transform mTrans;

    public event System.Action<int> onEnter;

    public event System.Action<int> onExit;

    void Awake()
    {
        mTrans = transform;
    }

    void Update()
    {
        ExcuteNodeEnterExitTest();
    }
   
    void ExcuteNodeEnterExitTest()
    {
        // Adding 0.5 before truncating rounds to the nearest node. With CellGap 2 and x = -3, 0.5
        // + 1.5 = 2, so node 2 is entered.
        int newEnterNodeIndex = (int)(0.5f - mTrans.localPosition.x / CellGap);
        newEnterNodeIndex = Mathf.Clamp(newEnterNodeIndex, 0, mNodeCount - 1);
        if (mLastEnterIndex != newEnterNodeIndex)
        {
            if (mLastEnterIndex != -1 && onExit != null)
            {
                onExit(mLastEnterIndex);
            }
            mLastEnterIndex = newEnterNodeIndex;
            if (onEnter != null)
            {
                onEnter(mLastEnterIndex);
            }
        }
    }
    public GameObject AddNode(string prefabPath)
    {
        mTotalLength = mNodeCount * CellGap;
        // Each node is placed at the next free slot and turned -90° about y.
        return WJUtils.InstantiatePrefab(prefabPath, new Vector3(CellGap * (mNodeCount++), 0, 0), Quaternion.Euler(0, -90, 0), gameObject);
    }
    public void AddNode(GameObject obj)
    {
        mTotalLength = mNodeCount * CellGap;
        obj.transform.SetParent(this.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.SetPositionAndRotation(new Vector3(CellGap * (mNodeCount++), 0, 0), Quaternion.Euler(0, -90, 0));
    }
    public void DragBegin()
    {
        mTrans.DOKill();
    }
    public void Move(float x)
    {
        float curLocalPositionX = mTrans.localPosition.x;
        // Scales the drag by screen height so the same finger movement scrolls the same amount at
        // any resolution.
        x *= ScrollFactor / Screen.height;
        if (curLocalPositionX <= -mTotalLength)
        {
            // Past either end the step is damped by 0.5 / (overshoot + 1). At 1 unit past the end,
            // a step moves only a quarter as far.
            x *= 0.5f / (-mTotalLength - curLocalPositionX + 1);
        }
        else if (curLocalPositionX > 0)
        {
            x *= 0.5f / (curLocalPositionX + 1);
        }
        mTrans.DOKill();
        mTrans.localPosition += new Vector3(x, 0, 0);
    }
    public void MoveToIndex(int index,bool immediate)
    {
        mTrans.DOKill();
        var target = new Vector3(-Mathf.Clamp(index, 0, mNodeCount - 1) * CellGap, 0, 0);
        if (immediate)
        {
            mTrans.localPosition = target;
         
        }
        else
        {
            mTrans.DOLocalMove(target, 0.6f, false).SetEase(Ease.OutSine);
        }
    }
    public void Sprint(float x)
    {
        // Projects an inertia throw of InertiaForce times the drag step, then rounds to the node
        // nearest where that throw would land.
        x *= InertiaForce * ScrollFactor / Screen.height;
        int targetIndex = (int)(0.5f - (mTrans.localPosition.x + x) / CellGap);
        targetIndex = Mathf.Clamp(targetIndex, 0, mNodeCount - 1);
        mTrans.DOKill();
        // The tween length is 0.2 s per unit between the current position (clamped to the track)
        // and the target, kept within 0.15–0.6 s.
        mTrans.DOLocalMoveX(-targetIndex * CellGap,
            Mathf.Clamp(Mathf.Abs(-Mathf.Clamp(mTrans.position.x, -mTotalLength, 0) - Mathf.Abs(-targetIndex * CellGap)) * 0.2f, 0.15f, 0.6f)).SetEase(Ease.OutSine);
    }
}
