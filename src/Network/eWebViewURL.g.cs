namespace Samurai.Network {
// file = サーバー情報.md

	public enum eWebViewURL {
	    Information,
	    Help,
	    Terms,
	    Support,
	    Ranking,
	    FundsLow,
	    BusinessLow,
	    CopyRight
	}
}
