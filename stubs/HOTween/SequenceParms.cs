// Stand-in for HOTween (Holoville.HOTween): the settings of a sequence.
namespace Holoville.HOTween
{
	public class SequenceParms
	{
		internal UpdateType updateType;

		public SequenceParms UpdateType(UpdateType p_updateType)
		{
			updateType = p_updateType;
			return this;
		}
	}
}
