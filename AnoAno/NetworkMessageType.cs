namespace TelneRix
{
	// Packet codes the app sends; the server answers a registration with the same code (Connection reads 2 with login's 1).
	public enum NetworkMessageType
	{
		Register = 2
	}
}
