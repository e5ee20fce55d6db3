using System;
using System.Collections;

/// <summary>
/// A value that comes later: it ends either with a value or with an error. Wait for it with
/// WaitForCompletion in a coroutine, poll isDone, or have SetDoneProc's proc called when it ends
/// (at once if it already has).
/// </summary>
public class Future<T>
{
	public delegate void DoneProc(Future<T> future);

	protected T _value;
	protected Exception _error;
	protected bool _isDone;
	DoneProc doneProc;

	public T value { get { return _value; } }
	public Exception error { get { return _error; } }
	public bool isDone { get { return _isDone; } }
	public bool isError { get { return _error != null; } }

	public void SetDoneProc(DoneProc proc)
	{
		doneProc = proc;
		if (_isDone && proc != null)
		{
			proc(this);
		}
	}

	public IEnumerator WaitForCompletion()
	{
		while (!_isDone)
		{
			yield return null;
		}
	}

	protected void Done()
	{
		_isDone = true;
		if (doneProc != null)
		{
			doneProc(this);
		}
	}
}
