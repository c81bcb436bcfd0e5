// Kinds of popup that CommonTipUI shows.
public enum TipType {
	virusAccelerate,
	productivityAccelerate,
	mysteriousGift,
	superAccelerate,
	eventStatueTip,
	offLineTip,
	lvUpTip
}
