/*
 * Singleton front end that hands background work to a WorkQueue component it adds to itself in
 * Awake, so Awake must have run before any Do call. Each Do overload fills a different callback
 * slot on a new Request and enqueues it.
 */
using UnityEngine;

public class GameQueue : Singleton<GameQueue>
{
	private WorkQueue _queue;
	public WorkQueue queue
	{
		get
		{
			return _queue;
		}
	}
	void Awake()
	{
		_queue = gameObject.AddComponent<WorkQueue>();
	}

	public static void Do(System.Action backgroundNoReturnCallback)
	{
		WorkQueue.Request req = new WorkQueue.Request();
		req.backgrundNoReturnCallback = backgroundNoReturnCallback;
		Singleton<GameQueue>.Instance._queue.Enqueue(req);
	}
	
	public static void Do(System.Func<object> backgroundCallback, AsyncQueue<WorkQueue,WorkQueue.Request, WorkQueue.Response>.Callback foregroundCallback)
	{
		WorkQueue.Request req = new WorkQueue.Request();
		req.backgrundCallback = backgroundCallback;
		req.callback = foregroundCallback;
		Singleton<GameQueue>.Instance._queue.Enqueue(req);
	}

	/// <summary>
	/// The parameter is stored on the request next to the one-argument callback, and
	/// foregroundCallback becomes the request's callback.
	/// </summary>
	public static void Do(System.Func<object, object> backgroundCallback, object theParam, AsyncQueue<WorkQueue,WorkQueue.Request, WorkQueue.Response>.Callback foregroundCallback)
	{
		WorkQueue.Request req = new WorkQueue.Request();
		req.backgroundOneParamCallback = backgroundCallback;
		req.backgroundParam = theParam;
		req.callback = foregroundCallback;
		Singleton<GameQueue>.Instance._queue.Enqueue(req);
	}
}
