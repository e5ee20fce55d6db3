using System;

/// <summary>
/// An AsyncQueue of plain work: each request carries the function to run off the main thread (with
/// no result, with a result, or with one parameter and a result), and its callback gets the result.
/// </summary>
public class WorkQueue : AsyncQueue<WorkQueue, WorkQueue.Request, WorkQueue.Response>
{
	public class Request : BaseRequest
	{
		public Action backgrundNoReturnCallback;
		public Func<object> backgrundCallback;
		public Func<object, object> backgroundOneParamCallback;
		public object backgroundParam;
	}

	public class Response : BaseResponse
	{
		public object result;
	}

	protected override void ProcessRequest(Request request, Response response)
	{
		if (request.backgrundNoReturnCallback != null)
		{
			request.backgrundNoReturnCallback();
		}
		if (request.backgrundCallback != null)
		{
			response.result = request.backgrundCallback();
		}
		if (request.backgroundOneParamCallback != null)
		{
			response.result = request.backgroundOneParamCallback(request.backgroundParam);
		}
	}
}
