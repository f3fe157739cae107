/*
 * Defers coroutine starts to the next Update. BeginCorotine fills a pooled info record and appends
 * it to corotineList. Update drains that list in insertion order and wraps each routine in
 * InternalCorotine. InternalCorotine waits for the routine, invokes the callback with args unless
 * stop was set, then returns the record to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineManager : SingletonMonoBehaviour<CoroutineManager> {
    public class CorotineInfo
    {
        public IEnumerator routine;
        public Action<object> callBack;
        public System.Object args;
        public bool stop = false;
    }
        
    public List<CorotineInfo> corotineList = new List<CorotineInfo>();

    public void BeginCorotine(IEnumerator routine, Action<System.Object> callBack, System.Object args = null)
    {
        var info = PoolManager<CorotineInfo>.Get();
        info.routine = routine;
        info.callBack = callBack;
        info.args = args;
        info.stop = false;

        corotineList.Add(info);
    }

    /// <summary>
    /// A record that is still queued is removed and pooled at once. A record that has already
    /// started only gets stop set, so its routine still runs to the end but InternalCorotine skips
    /// the callback.
    /// </summary>
    public void EndCortine(CorotineInfo corotine)
    {
        if (corotineList.Contains(corotine))
        {
            corotineList.Remove(corotine);
            PoolManager<CorotineInfo>.Release(corotine);
        }
        else
            corotine.stop = true;
    }

    internal IEnumerator InternalCorotine(CorotineInfo corotineInfo)
    {
        yield return corotineInfo.routine;

        if (corotineInfo != null && corotineInfo.stop == false)
            corotineInfo.callBack(corotineInfo.args);

        PoolManager<CorotineInfo>.Release(corotineInfo);
    }

	public void Update()
	{
		while (corotineList.Count > 0)
		{
			StartCoroutine(InternalCorotine(corotineList[0])); 
			corotineList.RemoveAt(0);
		}
	}
}
