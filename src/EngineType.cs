// The three line machines, chosen by (line id - 1) % 3.
public enum EngineType {
	oneGear,
	oneAtuom,
	oneBlock
}
