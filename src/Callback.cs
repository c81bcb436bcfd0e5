// Callback types used across the game.
namespace CommonWorkFlow {
	public delegate void Callback();

	public delegate void Callback<T>(T arg);
}
