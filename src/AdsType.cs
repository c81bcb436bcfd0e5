// Ad placements reported to analytics; the line unlock ad is a rewarded video (2).
public enum AdsType {
	unlock_beltAds = 2
}
