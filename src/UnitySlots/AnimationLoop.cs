namespace UnitySlots
{
	/// <summary>
	/// How a frame animation goes on after its last frame.
	/// </summary>
	public enum AnimationLoop
	{
		Once,
		Loop,
		PingPong
	}
}
