/*
 * Base class for UI panels driven by a UI manager. OnCreateView stores the loader id and runs the
 * ViewBind and OnInit hooks. It then caches the first child DOTweenAnimation and points the Canvas
 * at the UI camera. Showing and hiding play the tweens tagged with doTweenId forwards or
 * backwards. Destroy runs at most once per open, calls OnClose, and hands the view back to the UI
 * manager, either at once or when the tween's rewind callback fires. Subclasses set doTweenId and
 * override the hooks, and resolve their controls by name with the GetChild helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public abstract class BaseView : MonoBehaviour
{
    public int LoaderId { get; private set; }
    /// <summary>
    /// Set by RegisterAction from the UI manager's action register; stays null for views that never
    /// call it.
    /// </summary>
    protected BaseViewAction _ViewAction;

    protected Canvas canvas;

    /// <summary>
    /// Subclasses assign this, for example in Awake, so that the Restart and PlayBackwards calls
    /// below address their tweens by this id.
    /// </summary>
    protected string doTweenId;
    protected DOTweenAnimation doTween;

    /// <summary>
    /// Set in Destroy so that a second call returns early; OnCreateView and OnReOpen clear it so a
    /// pooled view can be destroyed again.
    /// </summary>
    protected bool isDestroy;

    /// <summary>
    /// Steps run in this order: ViewBind, then OnInit, then the tween and canvas lookups. On the
    /// first call OnInit therefore cannot use doTween or canvas.
    /// </summary>
    public virtual void OnCreateView(int loaderId)
    {
        LoaderId = loaderId;
        ViewBind();
        OnInit();

        doTween = this.GetComponentInChildren<DOTweenAnimation>();

        isDestroy = false;
        canvas = this.GetComponent<Canvas>();
        // Views without a Canvas skip the camera assignment, but ShowView and HideView need the
        // canvas found here.
        if (canvas)
        {
            canvas.worldCamera = Singleton<UIManager>.Get().UICamera;
        }
    }

    protected virtual void ViewBind()
    {

    }

    /// <summary>
    /// Meant for ViewBind overrides, as ColonyView does; the returned action object is kept in
    /// _ViewAction.
    /// </summary>
    protected void RegisterAction(string actionName)
    {
        _ViewAction = Singleton<UIManager>.Get().UIViewActionRegister.RegisterViewComponent(actionName, this);
    }

    protected virtual void OnInit()
    {

    }

    /// <summary>
    /// A reopened pooled view reruns OnInit but not ViewBind. Rewind listeners are removed so that
    /// the removal callback added by an earlier Destroy does not fire when the tween later rewinds.
    /// </summary>
    public virtual void OnReOpen()
    {
        OnInit();

        isDestroy = false;
        if (doTween && doTween.hasOnRewind && doTween.onRewind != null)
        {
            doTween.onRewind.RemoveAllListeners();
        }

        DG.Tweening.DOTween.Restart(doTweenId, true);
    }

    public virtual void OnClose()
    {

    }

    protected virtual IEnumerator OnDelayInit()
    {
        yield return null;
    }

    /// <summary>
    /// isPushInPool is passed unchanged to UIManager.RemoveView.
    /// </summary>
    public virtual void Destroy(bool isPushInPool = true)
    {
        if (isDestroy)
        {
            return;
        }

        isDestroy = true;

        OnClose();

        // With a rewind event, removal waits until the backwards tween reaches its start.
        // Otherwise the view is removed at once and the backwards tween still plays.
        if (doTween && doTween.hasOnRewind && doTween.onRewind != null)
        {
            doTween.onRewind.AddListener(delegate
            {
                DestroyEvent(isPushInPool);
            });
        }
        else
        {
            DestroyEvent(isPushInPool);
        }

        // Started after the listener is attached, so the rewind callback added above runs
        // DestroyEvent at the end of this backwards run.
        DG.Tweening.DOTween.PlayBackwards(doTweenId);
        MoreMountains.Tools.MMPersistentSingleton<MoreMountains.TopDownEngine.SoundManager>.Instance.PlaySound(MoreMountains.TopDownEngine.Audio_Type_Enum.Audio_Type_UI_Click, false);
    }

    protected virtual void DestroyEvent(bool isPushInPool = true)
    {
        Singleton<UIManager>.Get().RemoveView(this, isPushInPool);
    }

    public virtual void OnReShow()
    {
        DG.Tweening.DOTween.Restart(doTweenId, true);
    }

    /// <summary>
    /// Clears rewind listeners first so that hiding does not trigger a removal queued by an earlier
    /// Destroy.
    /// </summary>
    public virtual void OnHide()
    {
        if (doTween && doTween.hasOnRewind && doTween.onRewind != null)
        {
            doTween.onRewind.RemoveAllListeners();
        }

        DG.Tweening.DOTween.PlayBackwards(doTweenId);
    }

    /// <summary>
    /// Toggles Canvas rendering only; the GameObject stays active.
    /// </summary>
    public virtual void ShowView()
    {
        canvas.enabled = true;
    }

    public virtual void HideView()
    {
        canvas.enabled = false;
    }

    /// <summary>
    /// isDirectChild false uses Nova.Util.GetObjectExactMatch, and true uses GetDirectChildObject;
    /// the other overloads make the same choice.
    /// </summary>
    public GameObject GetChild(string controlName, GameObject parent, bool isDirectChild = false)
    {
        if (!isDirectChild)
        {
            return Nova.Util.GetObjectExactMatch(parent, controlName);
        }
        else
        {
            return Nova.Util.GetDirectChildObject(parent, controlName,true);
        }
    }

    public GameObject GetChild(string controlName, Transform parent, bool isDirectChild = false)
    {
        if (!isDirectChild)
        {
            return Nova.Util.GetObjectExactMatch(parent.gameObject, controlName);
        }
        else
        {
            return Nova.Util.GetDirectChildObject(parent.gameObject, controlName, true);
        }
    }

    public GameObject GetChild(string controlName, bool isDirectChild = false)
    {
        if (!isDirectChild)
        {
            return Nova.Util.GetObjectExactMatch(this.gameObject, controlName);
        }
        else
        {
            return Nova.Util.GetDirectChildObject(this.gameObject, controlName, true);
        }
    }

    /// <summary>
    /// Returns default(T), which is null for reference types, when no object is found; otherwise
    /// returns whatever GetComponent&lt;T&gt; gives.
    /// </summary>
    public T GetChildComponent<T>(string controlName, GameObject parent, bool isDirectChild = false)
    {
        if (!isDirectChild)
        {
            var obj = Nova.Util.GetObjectExactMatch(parent, controlName);
            if (obj == null)
            {
                return default(T);
            }

            return obj.GetComponent<T>();
        }
        else
        {
            var obj = Nova.Util.GetDirectChildObject(parent, controlName,true);
            if (obj == null)
            {
                return default(T);
            }

            return obj.GetComponent<T>();
        }
    }

    public T GetChildComponent<T>(string controlName, Transform parent, bool isDirectChild = false)
    {
        if (!isDirectChild)
        {
            var obj = Nova.Util.GetObjectExactMatch(parent.gameObject, controlName);
            if (obj == null)
            {
                return default(T);
            }

            return obj.GetComponent<T>();
        }
        else
        {
            var obj = Nova.Util.GetDirectChildObject(parent.gameObject, controlName, true);
            if (obj == null)
            {
                return default(T);
            }

            return obj.GetComponent<T>();
        }
    }

    /// <summary>
    /// Starts the search from this view's own GameObject.
    /// </summary>
    public T GetChildComponent<T>(string controlName, bool isDirectChild = false)
    {
        return GetChildComponent<T>(controlName, this.gameObject, isDirectChild);
    }
}
