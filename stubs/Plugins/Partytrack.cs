// Stand-in for the Party Track (Adways) install-tracking SDK: nothing is tracked or sent.
public static class Partytrack
{
	public static void start(int appId, string appKey) { }
}
