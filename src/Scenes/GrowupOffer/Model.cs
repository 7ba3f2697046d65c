/*
 * Holds the offer id the scene requests and the latest offer data, replaced by each successful
 * response.
 */
namespace Peltevex.Scenes.GrowupOffer {
//----
public class Model {
	private		long						offer_id;
	private		Http.Offer.SCGrowupOffer	offer_data;

	//========
	public Model() {
	}

	//----
	public long Offer_id {
		get {
			return offer_id;
		}
		set {
			offer_id = value;
		}
	}

	//----
	public Http.Offer.SCGrowupOffer Offer_data {
		get {
			return offer_data;
		}
		set {
			offer_data = value;
		}
	}

	//----
}
}
