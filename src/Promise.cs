using System;

/// <summary>
/// The side of a Future that ends it: Succeed with the value, or Fail with an error, either a
/// message or the error of another future. Both give the promise back, so a method can end and
/// return it in one statement.
/// </summary>
public class Promise<T> : Future<T>
{
	public Promise<T> Succeed(T value)
	{
		_value = value;
		Done();
		return this;
	}

	public Promise<T> Fail(string format, params object[] args)
	{
		_error = new Exception((args != null && args.Length > 0) ? string.Format(format, args) : format);
		Done();
		return this;
	}

	public Promise<T> Fail<U>(Future<U> failed)
	{
		_error = failed.error;
		Done();
		return this;
	}
}
