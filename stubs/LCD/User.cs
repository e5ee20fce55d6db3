// Stand-in for the platform SDK (LCD.User): the signed-in user. The platform's own screens
// (linking, loading another account, invitations) don't exist here: each answers as if the
// player closed it.
using System;

namespace LCD.User
{
	public class User
	{
		public readonly long userId;
		public readonly StoreAccount storeAccount;

		public User(long p_userId, StoreAccount p_storeAccount)
		{
			userId = p_userId;
			storeAccount = p_storeAccount;
		}

		public void LinkAccount(Action<LCDError> p_callback)
		{
			p_callback(Closed("LinkAccount"));
		}

		/// <summary>Answers the new and old user ids, -1 for none.</summary>
		public void LoadAccount(Action<long, long, LCDError> p_callback)
		{
			p_callback(-1, -1, Closed("LoadAccount"));
		}

		public void OpenInvitationUI(Action<LCDError> p_callback)
		{
			p_callback(Closed("OpenInvitationUI"));
		}

		static LCDError Closed(string p_screen)
		{
			return new LCDError(LCDError.ErrorType.CANCEL, 0, p_screen + ": the platform screen was closed (none in the stand-in)");
		}
	}
}
