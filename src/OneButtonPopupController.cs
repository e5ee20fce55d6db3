/*
 * Declares a popup whose data model adds nothing to the standard popup model.
 */
using UnityEngine;

public class OneButtonPopupController : MyStandardPopup
{
	public class Model : StandardPopupDataModel
	{
	}
}
