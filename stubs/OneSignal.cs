// Stand-in for the OneSignal push SDK: no push server is reached; starting it only says so.
using System;

public class OneSignal
{
	public static OneSignal StartInit(string appId) => new OneSignal();
	public void EndInit() => Console.WriteLine("[push] started");
}
