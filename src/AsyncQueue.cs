using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs requests off the main thread: each queue has a worker thread of its own that takes the
/// requests in order and fills a response for each with ProcessRequest; the request's callback then
/// gets its response on the main thread, in this component's Update.
/// </summary>
public class AsyncQueue<AsyncQueueType, RequestType, ResponseType> : MonoBehaviour
	where AsyncQueueType : class
	where RequestType : AsyncQueue<AsyncQueueType, RequestType, ResponseType>.BaseRequest
	where ResponseType : AsyncQueue<AsyncQueueType, RequestType, ResponseType>.BaseResponse, new()
{
	public delegate void Callback(ResponseType response);

	public class BaseRequest
	{
		/// <summary>Called on the main thread with the response; may be null.</summary>
		public Callback callback;
	}

	public class BaseResponse
	{
	}

	readonly Queue<RequestType> requests = new Queue<RequestType>();
	readonly Queue<KeyValuePair<RequestType, ResponseType>> finished = new Queue<KeyValuePair<RequestType, ResponseType>>();
	Thread worker;
	bool stopping;

	public void Enqueue(RequestType request)
	{
		lock (requests)
		{
			requests.Enqueue(request);
			if (worker == null)
			{
				worker = new Thread(Work);
				worker.IsBackground = true;
				worker.Name = typeof(AsyncQueueType).Name;
				worker.Start();
			}
			Monitor.Pulse(requests);
		}
	}

	/// <summary>
	/// Runs on the worker thread.
	/// </summary>
	protected virtual void ProcessRequest(RequestType request, ResponseType response)
	{
	}

	void Work()
	{
		while (true)
		{
			RequestType request;
			lock (requests)
			{
				while (requests.Count == 0 && !stopping)
				{
					Monitor.Wait(requests);
				}
				if (stopping)
				{
					return;
				}
				request = requests.Dequeue();
			}

			ResponseType response = new ResponseType();
			try
			{
				ProcessRequest(request, response);
			}
			catch (Exception e)
			{
				// The callback still gets its response, so nobody waits for ever on a failed request.
				Log.Error("{0} request failed: {1}", typeof(AsyncQueueType).Name, e);
			}

			lock (finished)
			{
				finished.Enqueue(new KeyValuePair<RequestType, ResponseType>(request, response));
			}
		}
	}

	void Update()
	{
		while (true)
		{
			KeyValuePair<RequestType, ResponseType> done;
			lock (finished)
			{
				if (finished.Count == 0)
				{
					return;
				}
				done = finished.Dequeue();
			}
			if (done.Key.callback != null)
			{
				done.Key.callback(done.Value);
			}
		}
	}

	void OnDestroy()
	{
		lock (requests)
		{
			stopping = true;
			Monitor.Pulse(requests);
		}
	}
}
