namespace Alnetix.World.Physics
{
	/// <summary>
	/// The actor groups ContactReport picks its handlers by. Each value is the group number that
	/// PhysicsEngine gives those actors, so the values run from 0 to NumGroups - 1.
	/// </summary>
	internal enum CollisionGroup
	{
		/// <summary>
		/// The main actor of every molecule, the player's and the enemies'.
		/// </summary>
		Core = PhysicsEngine.PLAYER_GROUP,
		Particle = PhysicsEngine.PARTICLE_GROUP,
		/// <summary>
		/// Atoms bonded into a cluster; their collision is disabled.
		/// </summary>
		Atom = PhysicsEngine.ATOM_GROUP,
		/// <summary>
		/// Free atoms and energy particles, which a core picks up.
		/// </summary>
		Free = PhysicsEngine.FREE_GROUP,
		Bullet = PhysicsEngine.BULLET_GROUP,
		/// <summary>
		/// The gravity field around each molecule.
		/// </summary>
		Gravity = PhysicsEngine.LIMIT_GROUP,
		NumGroups = PhysicsEngine.NUM_COLLISION_GROUP
	}
}
