// Stages of an ice cream on the output belt; readied is the default.
public enum CreamState {
	readied,
	working,
	moveOut,
	moveIn
}
