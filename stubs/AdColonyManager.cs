// Stand-in for the AdColony video-ads manager: the game only marks it started.
public class AdColonyManager
{
	static AdColonyManager mInstance;
	public static AdColonyManager instance
	{
		get
		{
			if (mInstance == null) mInstance = new AdColonyManager();
			return mInstance;
		}
	}

	public bool started;
}
