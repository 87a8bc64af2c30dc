/*
 * Extends EventTrigger so that code can subscribe to UI input through C# events. Each override
 * first calls the base method, which still runs any entries configured on the EventTrigger
 * component itself. It then raises the matching event if anyone has subscribed. The EventSystem
 * calls these overrides as pointer, drag and navigation input reaches the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UGUI 响应事件的触发类
/// </summary>
public class UGUIEvent : EventTrigger
{
    /// <summary>
    /// A single-argument delegate shared by every event below; T is the event data type the
    /// EventSystem passes.
    /// </summary>
    public delegate void EventParam<T>(T t);

    /// <summary>
    /// 拖拽开始的监听
    /// </summary>
    public event EventParam<PointerEventData> onBeginDrag;

    /// <summary>
    /// Navigation-style events carry BaseEventData, so their subscribers get no pointer position.
    /// </summary>
    public event EventParam<BaseEventData> onCancel;

    public event EventParam<BaseEventData> onDeselect;

    /// <summary>
    /// 拖拽中的监听
    /// </summary>
    public event EventParam<PointerEventData> onDrag;

    public event EventParam<PointerEventData> onDrop;

    /// <summary>
    /// 拖拽结束的监听
    /// </summary>
    public event EventParam<PointerEventData> onEndDrag;

    /// <summary>
    /// Raised when the EventSystem finds a drag target, before any onBeginDrag.
    /// </summary>
    public event EventParam<PointerEventData> onInitializePotentialDrag;

    /// <summary>
    /// Carries AxisEventData, whose moveDir gives the navigation direction.
    /// </summary>
    public event EventParam<AxisEventData> onMove;

    public event EventParam<PointerEventData> onPointerClick;
    /// <summary>
    /// 当鼠标按下的时候执行这个方法
    /// </summary>
    public event EventParam<PointerEventData> onPointerDown;

    /// <summary>
    /// 当鼠标进入的时候执行这个方法
    /// </summary>
    public event EventParam<PointerEventData> onPointerEnter;

    /// <summary>
    /// 当鼠标退出的时候执行
    /// </summary>
    public event EventParam<PointerEventData> onPointerExit;

    /// <summary>
    /// 当鼠标抬起的时候执行
    /// </summary>
    public event EventParam<PointerEventData> onPointerUp;

    public event EventParam<PointerEventData> onScroll;

    public event EventParam<BaseEventData> onSelect;

    public event EventParam<BaseEventData> onSubmit;

    /// <summary>
    /// 当物体被选中的时候执行
    /// </summary>
    public event EventParam<BaseEventData> onUpdateSelected;

 
    /// <summary>
    /// The base runs first, so entries configured on the component fire before code subscribers.
    /// The null check keeps an event with no subscribers from throwing.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (onBeginDrag != null)
        {
            onBeginDrag(eventData);
        }
    }

    public override void OnCancel(BaseEventData eventData)
    {
        base.OnCancel(eventData);
        if (onCancel != null)
        {
            onCancel(eventData);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null)
        {
            onDeselect(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (onDrag != null)
        {
            onDrag(eventData);
        }
    }

    /// <summary>
    /// Raised on the object under the pointer when a drag ends, which may differ from the dragged
    /// object that receives onEndDrag.
    /// </summary>
    public override void OnDrop(PointerEventData eventData)
    {
        base.OnDrop(eventData);
        if (onDrop != null)
        {
            onDrop(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (onEndDrag != null)
        {
            onEndDrag(eventData);
        }
    }

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        base.OnInitializePotentialDrag(eventData);
        if (onInitializePotentialDrag != null)
        {
            onInitializePotentialDrag(eventData);
        }
    }

    /// <summary>
    /// Move is sent to the currently selected object, not to the one under the pointer.
    /// </summary>
    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        if (onMove != null)
        {
            onMove(eventData);
        }
    }

    /// <summary>
    /// A click is raised only when press and release land on the same object.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (onPointerClick != null)
        {
            onPointerClick(eventData);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (onPointerEnter != null)
        {
            onPointerEnter(eventData);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onPointerExit != null)
        {
            onPointerExit(eventData);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (onPointerUp != null)
        {
            onPointerUp(eventData);
        }
    }

    public override void OnScroll(PointerEventData eventData)
    {
        base.OnScroll(eventData);
        if (onScroll != null)
        {
            onScroll(eventData);
        }
    }

    /// <summary>
    /// Select and Deselect follow the EventSystem's current selection, so the old object receives
    /// Deselect before the new one receives Select.
    /// </summary>
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (onSelect != null)
        {
            onSelect(eventData);
        }
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if (onSubmit != null)
        {
            onSubmit(eventData);
        }
    }

    /// <summary>
    /// Sent every frame to the selected object, so subscribers here run each frame while it stays
    /// selected.
    /// </summary>
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        base.OnUpdateSelected(eventData);
        if (onUpdateSelected != null)
        {
            onUpdateSelected(eventData);
        }
    }
}
