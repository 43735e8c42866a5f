// Stand-in for the StillDesign.PhysX wrapper of PhysX 2.8: contact reports. A scene tells its
// UserContactReport when two actors start and stop touching, if that was asked for the pair.
namespace StillDesign.PhysX
{
	[System.Flags]
	public enum ContactPairFlag
	{
		/// <summary>As actor pair flags: the two actors never touch.</summary>
		Ignore = 1,
		OnStartTouch = 2,
		OnEndTouch = 4
	}

	public class ContactPair
	{
		internal ContactPair(Actor actorA, Actor actorB)
		{
			ActorA = actorA;
			ActorB = actorB;
		}

		public Actor ActorA { get; private set; }
		public Actor ActorB { get; private set; }
	}

	public abstract class UserContactReport
	{
		/// <summary>Called in Scene.FetchResults, on its caller's thread, once per event.</summary>
		public abstract void OnContactNotify(ContactPair contactInformation, ContactPairFlag events);
	}
}
