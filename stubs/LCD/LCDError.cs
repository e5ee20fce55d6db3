// Stand-in for the platform SDK (LCD): the error its calls answer with.
namespace LCD
{
	public class LCDError
	{
		public enum ErrorType
		{
			CANCEL,
			HTTP,
			NETWORK,
		}

		public readonly ErrorType errorType;
		public readonly int errorCode;
		public readonly string errorMessage;

		public LCDError(ErrorType p_errorType, int p_errorCode, string p_errorMessage)
		{
			errorType = p_errorType;
			errorCode = p_errorCode;
			errorMessage = p_errorMessage;
		}
	}
}
