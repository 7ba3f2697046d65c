/*
 * Carries the change-devil scene's inputs: item and devil ids, the uniq of the devil being
 * replaced, the other slot's uniq, and the fusion manager.
 */
namespace Peltevex.Scenes.Fusion.Double.ChangeDevil
{
	public class Argument
	{
		public int itemId;
		public int devilId;
		public long uniq;
		public long opsiteUniq;
		public Peltevex.Game.Fusion.Manager fusionMng;

		public Argument(
						int _itemId,
						int _devilId,
						long _uniq,
						long _opsiteUniq,
						Peltevex.Game.Fusion.Manager fmng
						)
		{
			itemId		= _itemId;
			devilId		= _devilId;
			uniq		= _uniq;
			opsiteUniq	= _opsiteUniq;
			fusionMng	= fmng;
		}
	}
}
