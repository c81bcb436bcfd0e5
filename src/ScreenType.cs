// Screen shapes: normal phone (about 9:16), pad (about 3:4) and tall phone (9:18 and taller).
public enum ScreenType {
	Screen_Normal,
	Screen_Pad,
	Screen_2k
}
