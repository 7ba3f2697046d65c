/*
 * Carries the offer id the scene copies into its model.
 */
namespace Peltevex.Scenes.GrowupOffer {
/// <summary>
/// 成長オファー画面で受け取る値
/// </summary>
public class Argument {
	public long		offer_id;

	public Argument(long offer_id)
	{
		this.offer_id	= offer_id;
	}
}
}
