// Kinds of belt events and buffs; 1-5 are the random events (icons bouns_01..05).
public enum gameEventType {
	none,
	virusAccelerate,
	productivityAccelerate,
	mysteriousGift,
	superAccelerate,
	mysteriousStatue,
	ads,
	upgrade,
	eNone
}
