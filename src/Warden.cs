using System;

public class Warden
{
	// The demo build's fixed expiry; it has passed.
	private static readonly DateTime DemoExpiry = new DateTime(2015, 1, 1);

	private static readonly Warden _instance = new Warden();

	public static Warden Instance
	{
		get { return _instance; }
	}

	public DateTime ExpiresionTime
	{
		get { return DemoExpiry; }
	}
}
