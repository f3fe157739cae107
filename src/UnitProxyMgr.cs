/*
 * Keeps the set of active unit proxies, updating them each tick, and pools bare GameObjects for
 * reuse. Init must run first since it creates every list and the pool. Activation and deactivation
 * only mark a proxy; Update applies them by admitting pending proxies, updating those still ACTIVE
 * and dropping the rest.
 */
using System.Collections.Generic;
using UnityEngine;
public class UnitProxyMgr : Singleton<UnitProxyMgr>
{
    public static int maxProxyCount = 100;

    private List<BaseUnitProxy> activeList = null;
    private List<BaseUnitProxy> waitActiveList = null;
    private List<BaseUnitProxy> waitDeActiveList = null;

    private Queue<GameObject> mGameObjectPool;
    private int mGameObjectCount = 0;

    public void Init()
    {
        activeList = new List<BaseUnitProxy>();
        waitActiveList = new List<BaseUnitProxy>();
        waitDeActiveList = new List<BaseUnitProxy>();

        mGameObjectPool = new Queue<GameObject>();
        mGameObjectCount = 0;
    }

    public GameObject GetGameObject()
    {
        GameObject go;
        if (mGameObjectCount > 0)
        {
            mGameObjectCount--;
            go = mGameObjectPool.Dequeue();
            go.SetActive(true);
            return go;
        }

        go = new GameObject();
        GameObject.DontDestroyOnLoad(go);

        return go;
    }

    //回收本地代理对象
    public void PutGameObject(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        if (mGameObjectCount >= maxProxyCount)
        {
            // Past maxProxyCount (100) the object is destroyed, with children detached first so
            // they are not destroyed along with it.
            go.transform.DetachChildren();
            GameObject.Destroy(go);
            return;
        }

        mGameObjectCount++;
        mGameObjectPool.Enqueue(go);
        go.SetActive(false);
        go.transform.SetParent(null);
    }

    //激活代理
    public void ActiveProxy(BaseUnitProxy proxy)
    {
        if (proxy.state == BaseUnitProxy.State.ACTIVE)
        {
            GLogger.Error("重复激活行为代理");
            return;
        }

        proxy.state = BaseUnitProxy.State.ACTIVE;
        waitActiveList.Add(proxy);
    }

    public void DeActiveProxy(BaseUnitProxy proxy)
    {
        // Only flips the state; the proxy stays in activeList, not updated, until the next Update
        // removes it.
        proxy.state = BaseUnitProxy.State.DEACTIVE;
    }

    public void Destroy()
    {
        // Flushes pending changes first so newly activated proxies are released too and
        // deactivated ones are not.
        Update(Time.deltaTime);
        for (int i = 0; i < activeList.Count; i++)
        {
            activeList[i].Release();
        }
    }

    public void Clear()
    {
        GhostItem.ClearAll();
    }

    public void Update(float dt)
    {
        //将准备Active的加入队列
        while (waitActiveList.Count > 0)
        {
            BaseUnitProxy proxy = waitActiveList[0];
            waitActiveList.RemoveAt(0);
            // Stops a duplicate when a proxy is deactivated and reactivated before its removal;
            // its state is ACTIVE again, so it stays.
            if (!activeList.Contains(proxy))
            {
                activeList.Add(proxy);
            }
        }

        //刷新并统计需要销毁的代理
        int size = activeList.Count;
        // Size is read once; proxies activated during these updates wait in waitActiveList until
        // the next Update.
        for (int i = 0; i < size; i++)
        {
            BaseUnitProxy proxy = activeList[i];
            if (proxy.state == BaseUnitProxy.State.ACTIVE)
            {
                proxy.Update(dt);
                continue;
            }

            waitDeActiveList.Add(proxy);
        }

        //移除已被销毁的代理
        while (waitDeActiveList.Count > 0)
        {
            activeList.Remove(waitDeActiveList[0]);
            waitDeActiveList.RemoveAt(0);
        }
    }
}
