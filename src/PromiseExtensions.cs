using System.Collections;
using UnityEngine;

public static class PromiseExtensions
{
    // Lets a coroutine wait for a promise: ends once it is settled (a rejection is logged). An already
    // settled promise ends it at once.
    public static IEnumerator AsCoroutine(this RSG.IPromise promise)
    {
        bool settled = false;
        promise.Then(() => { settled = true; }).Catch(e => { Debug.LogError(e); settled = true; });
        while (!settled)
        {
            yield return null;
        }
    }
}
