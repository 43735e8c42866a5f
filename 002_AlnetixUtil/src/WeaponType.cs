namespace AlnetixUtil
{
    /// <summary>
    /// Config type that designate the different kinds of weapons, for synthesizing effects where
    /// a weapon is only one type of item that players can get in the inventory.
    /// </summary>
    public enum WeaponType
    {
        /// <summary>
        /// The weapon cluster has no weapon type and gives no true weapon.  However, it can
        /// have stat boosts.
        /// </summary>
        None,
        /// <summary>
        /// Weapon type emitted by the AstroWar remake enemy
        /// </summary>
        AstroWarShot,
        /// <summary>
        /// Unique weapon type for a special boss
        /// </summary>
        AlnetixShot,
        /// <summary>
        /// The default no-frills weapon for Alnetix
        /// </summary>
        Basic,
        /// <summary>
        /// Beam weapon, which shoots a virtually instantaneous, continuous piercing beam
        /// across the map.
        /// </summary>
        Beam,
        /// <summary>
        /// Legacy code for Zenvaria bosses.
        /// </summary>
        BlobLegacyShot,
        /// <summary>
        /// A unique piece of armor similar to a shield that reveres as long as the player is shooting
        /// bullets rapidly.  If not firing weapons, the armor is blocked.
        /// </summary>
        BulletShield,
        /// <summary>
        /// The shotgun-like weapon of the game, which crates a spray of bullets.
        /// </summary>
        ClusterShot,
        /// <summary>
        /// A ring of shots emitted from the player and expanding outward, reminiscent of vampire fangs.
        /// </summary>
        Fangs,
        /// <summary>
        /// A bouncing weapon that expodes into a burst of particles, causing damage over time over a brief
        /// area.
        /// </summary>
        FireShot,
        /// <summary>
        /// An item that causes defense debuffs for attackers, as well as stealth debuffs for the player.
        /// </summary>
        Fuzzle,
        /// <summary>
        /// A weapon that freezes an area, effectively clearing all the bullets from the screen.
        /// </summary>
        FurdoomShot,
        /// <summary>
        /// Similar to a randomizing shot, this weapon creates a burst of particles at a shot's termination
        /// point, randomizing those particles directions within the hexagonal plane of the shot.
        /// </summary>
        HexShot,
        /// <summary>
        /// A type of bullet that automatically follows enemies around.
        /// </summary>
        HomingShot,
        /// <summary>
        /// A type of spray weapon that regenerates the player's health when shooting enemies.
        /// </summary>
        LeechShot,
        /// <summary>
        /// Emitted by a boss, temporarily stunning the player and taunting him with god-like sound
        /// effects.
        /// </summary>
        Omega13,
        /// <summary>
        /// A weapon that travels linearly and creates several copies of itself at its termination point,
        /// each of which curve a little farther from its original trajectory.  Useful for bending bullets
        /// around terrain.
        /// </summary>
        PrismShot,
        /// <summary>
        /// A weapon that shoots at a greater frequency.  Useful for spray-gun effects.
        /// </summary>
        RapidFire,
        /// <summary>
        /// Same as a hex shot, except with greatly greater spread.
        /// </summary>
        RapidHex,
        /// <summary>
        /// Same as a tri shot, except it shoots at a greater frequency.
        /// </summary>
        RapidTri,
        /// <summary>
        ///  Another spray weapon with greater frequency than the cluster shot.
        /// </summary>
        RazorShot,
        /// <summary>
        /// Emitted by the resistbo bots, this weapon collides with other bullets and cancels them out,
        /// to the detriment of both bullets.
        /// </summary>
        RestiboShot,
        /// <summary>
        /// A weapon that locks onto enemies and automatically terminates when reaching the enemy it is
        /// seeking.
        /// </summary>
        SeekShot,
        /// <summary>
        /// Slows enemies down that are hit by this shot, at the cost of slowing the player as well.
        /// </summary>
        SlowingShot,
        /// <summary>
        /// Makes the player almost completely invisible to shots.
        /// </summary>
        StealthShot,
        /// <summary>
        /// Same as basic, but with slightly slower shot speed, and stunning enemies whereever it hits them.
        /// </summary>
        StunShot,
        /// <summary>
        /// A weapon similar to the rapid fire, except instead of rapidly engaging, it synthesizes additional
        /// bullets leading from the player and curving around him.
        /// </summary>
        TornadoShot,
        /// <summary>
        /// Similar to a cluster shot, except traveling in a triangular or hexagonal plane instead of a radial plane.
        /// </summary>
        Triangular,
        /// <summary>
        /// The standard shot, which shoots two bullets from the player in an alternating firing sequence.
        /// </summary>
        TwinShot
    };
}
