// Stand-in for GameAnalytics (GA): a design event is printed instead of being sent to the service.
public static class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string _EventName){
		System.Console.WriteLine("GA event: " + _EventName);
	}
}
