/*
 * Creates, reuses and releases UI screens under a canvas that persists across scenes. Start finds
 * the UIRoot, UICamera and CanvasRoot objects and opens the opening screen. CreateView first asks
 * LoaderPoolManager for a pooled instance; otherwise it instantiates a cached prefab or loads one
 * through BundleLoadManager. It then parents the view under CanvasRoot on top and registers the
 * BaseView by its loader id. RemoveView unregisters a view and either pushes it back into the pool
 * or releases its loader.
 */
using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using Nova;
using Nova.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIManager : Singleton<UIManager> {
    public Camera UICamera { get;private set; }
    public Transform CanvasRoot {get;private set;}
    public void Start() {

        // GameObject.Find only finds active objects, so UIRoot, UICamera and CanvasRoot must be
        // active in the starting scene. DontDestroyOnLoad then keeps UIRoot across scene loads.
        DontDestroyOnLoad(GameObject.Find("UIRoot"));
        UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        CanvasRoot = GameObject.Find("CanvasRoot").transform;
        // Runs after CanvasRoot is set, because CreateView returns null without it.
        CreateView(UI_Type_Enum.E_Opening);

    }

    /// <summary>
    /// 最新界面与逻辑注册脚本
    /// </summary>
    public Map<string, BaseViewAction> BaseViewActionDic { get; } = new Map<string, BaseViewAction>();
    private UIViewActionRegister _uiViewActionRegister;
    public UIViewActionRegister UIViewActionRegister
    {
        get
        {
            // Built on first access, with RegisterViewActions called once; every later get returns
            // the same instance.
            if (_uiViewActionRegister == null)
            {
                _uiViewActionRegister = new UIViewActionRegister();
                _uiViewActionRegister.RegisterViewActions();
            }
            return _uiViewActionRegister;
        }
    }

    /// <summary>
    /// Live views keyed by loader id. RegisterUI adds a view only on fresh creation, and RemoveView
    /// removes it; the pooled reopen path in CreateView does not call RegisterUI.
    /// </summary>
    private Map<int, BaseView> _views = new Map<int, BaseView>();

    public void RegisterUI(BaseView view)
    {
        _views.Add(view.LoaderId, view);
    }

    /// <summary>
    /// Prefab cache keyed by prefab name, used to instantiate further copies without loading again.
    /// </summary>
    private Map<string, GameObject> _allViewPrefabPool = new Map<string, GameObject>();
    
    private GameObject CacheView(GameObject prefab)
    {
        if (CanvasRoot == null || prefab == null)
        {
            Debug.Log("_uiRootPanel or prefab is null");
            return null;
        }
        // A stored entry that compares equal to null, such as a destroyed Unity object, is dropped
        // so the new prefab can take its place. Otherwise the first prefab cached for a name is
        // kept and returned.
        if (_allViewPrefabPool.ContainsKey(prefab.name) && _allViewPrefabPool[prefab.name] == null)
        {
            _allViewPrefabPool.Remove(prefab.name);
        }
        if (!_allViewPrefabPool.ContainsKey(prefab.name))
        {
            _allViewPrefabPool.Add(prefab.name, prefab);
        }
        return _allViewPrefabPool[prefab.name];
    }
    public BaseView CreateView(UI_Type_Enum uiType)
    {
        if (uiType == UI_Type_Enum.E_Null) return null;
        if (CanvasRoot != null)
        {
            GameObject viewObj;
            string path = PathTools.GetPathByUIType(uiType);
            string[] paths = path.Split('/');
            // The last path segment is the pool and cache key; for example
            // "UI/prefab_ui_gamepanel" gives "prefab_ui_gamepanel".
            string prefabName = paths[paths.Length - 1];
            int loaderId = 0;
            // Pop fills loaderId through ref. A view returned from the pool is reopened with
            // OnReOpen, not OnCreateView.
            Transform view = Singleton<LoaderPoolManager>.Get().Pop(prefabName, ref loaderId);
            if (view != null)
            {
                viewObj = view.gameObject;
                if (!viewObj.activeInHierarchy) viewObj.SetActive(true);
                // Passing false to SetParent keeps the view's local layout relative to the canvas.
                // SetAsLastSibling draws it above the views added earlier.
                viewObj.transform.SetParent(CanvasRoot, false);
                viewObj.transform.SetAsLastSibling();
                BaseView baseView = viewObj.GetComponent<BaseView>();
                baseView.OnReOpen();
                return baseView;
            }
            else
            {
                if (_allViewPrefabPool.ContainsKey(prefabName))
                {
                    viewObj = GameObject.Instantiate(_allViewPrefabPool[prefabName]);
                    // A copy of a cached prefab takes the current BundleLoadManager.index as its
                    // id and advances that counter.
                    loaderId = BundleLoadManager.index++;
                }
                else
                {
                    // On first load, the returned asset is used as the view object and is also
                    // cached as the prefab for its name.
                    LoadData loadData = Singleton<BundleLoadManager>.Get().Load(path);
                    viewObj = loadData.assets;
                    loaderId = loadData.loaderId;
                    CacheView(viewObj);
                }

                if (viewObj == null)
                {
                    Debug.LogError("Create ViewName : " + prefabName + "is not exist in Hierarchy or Bundle, or Resources/UI !");
                    return null;
                }

                // Guards the case where nothing was cached, for instance when CacheView returned
                // early.
                if (!_allViewPrefabPool.ContainsKey(prefabName))
                {
                    Debug.LogError("_allViewPrefabPool not contain prefabName = " + prefabName);
                    return null;
                }


                // Renaming to prefabName drops the "(Clone)" suffix that Instantiate adds. This
                // keeps view.name equal to the pool key that RemoveView pushes under.
                viewObj.name = prefabName;
                if (!viewObj.activeInHierarchy) viewObj.SetActive(true);
                viewObj.transform.SetParent(CanvasRoot, false);
                viewObj.transform.SetAsLastSibling();

                BaseView baseView = viewObj.GetComponent<BaseView>();
                if (baseView != null)
                {
                    // OnCreateView receives the id before RegisterUI keys the view by its
                    // LoaderId.
                    baseView.OnCreateView(loaderId);
                    RegisterUI(baseView);
                }
                else
                {
                    Debug.LogError("viewObj : '" + viewObj.name + "' not contain BaseView Script");
                }
                return baseView;
            }
        }
        return null;
    }

    public void RemoveView(BaseView view, bool isPushInPool = true)
    {
        if (view != null)
        {
            // Unregistered in both branches. Pooling keeps the instance for reuse by name; the
            // other branch releases its loader through BundleLoadManager.
            _views.Remove(view.LoaderId);
            if (isPushInPool)
            {
                Singleton<LoaderPoolManager>.Get().Push(view.name, view.transform, view.LoaderId, EntityType.UI);
            }
            else
            {
                Singleton<BundleLoadManager>.Get().ReleaseLoader(view.LoaderId);
            }
        }
    }

    public void Clear()
    {
        // Clears only the prefab cache. Live views and pooled instances are untouched, and later
        // creations load through BundleLoadManager again.
        _allViewPrefabPool.Clear();
    }
}
