namespace Alnetix
{
    /// <summary>
    /// Content built into the game. AssetLoader writes the default asset files from these bytes
    /// when they are missing, SoundEngine registers the music, and Inventory reads the two item
    /// descriptions.
    /// </summary>
    static class DefaultContent
    {
        #region Default assets

        /// <summary>
        /// Written as Content\Fonts\DefaultFont.xnb when that file is missing. A blank placeholder.
        /// </summary>
        public static readonly byte[] DefaultFont = new byte[0];

        /// <summary>
        /// Written as Content\Models\Sphere.xnb when that file is missing. A blank placeholder.
        /// </summary>
        public static readonly byte[] DefaultModel = new byte[0];

        /// <summary>
        /// Written as Content\Effects\BillboardEffect.xnb when that file is missing. A blank
        /// placeholder.
        /// </summary>
        public static readonly byte[] BillboardEffect = new byte[0];

        /// <summary>
        /// Written as Content\Effects\ModelEffect.xnb when that file is missing. A blank placeholder.
        /// </summary>
        public static readonly byte[] ModelEffect = new byte[0];

        /// <summary>
        /// Written as Content\Effects\ParticleEffect.xnb when that file is missing. A blank
        /// placeholder.
        /// </summary>
        public static readonly byte[] ParticleEffect = new byte[0];

        /// <summary>
        /// Written as Content\Effects\SkyboxEffect.xnb when that file is missing. A blank placeholder.
        /// </summary>
        public static readonly byte[] SkyboxEffect = new byte[0];

        /// <summary>
        /// Written as Content\Textures\DefaultTexture.xnb, and as the first cloud and skybox
        /// textures, when those files are missing. A blank placeholder.
        /// </summary>
        public static readonly byte[] DefaultTexture = new byte[0];

        #endregion

        #region Music

        /// <summary>
        /// "Ragtime Warfare", the game music of impossible mode, registered from memory. A blank
        /// placeholder.
        /// </summary>
        public static readonly byte[] RagtimeWarfare = new byte[0];

        #endregion

        #region Inventory descriptions

        /// <summary>
        /// The 7 by 7 item grid as InventoryDescription XML, in row-major order: the row is the atom
        /// type and the column the tier. An item of column c needs c + 1 atoms of its row's type
        /// and adds c + 1 to that stat; columns 0 to 2 are enabled at the start. A Name that,
        /// without its spaces, names a class in ConfigImpl selects that class; any other item with
        /// a WeaponType is a gun. Leech is not a configuration (it has no parameterless
        /// constructor), so its gun is named Leech Spark. Elements left out keep the
        /// ItemDescription defaults.
        /// </summary>
        public const string Inventory = @"<InventoryDescription>
  <Items>
    <!-- Row 0: Attack atoms -->
    <ItemDescription><Name>Basic Spark</Name><Description>Fires a single spark.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAttack>1</RequiredAttack><AttackStat><Base>1</Base></AttackStat><WeaponType>Basic</WeaponType></ItemDescription>
    <ItemDescription><Name>Twin Spark</Name><Description>Fires two sparks in turn.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAttack>2</RequiredAttack><AttackStat><Base>2</Base></AttackStat><WeaponType>TwinShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Triangle Spark</Name><Description>Fires a triangle of sparks.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAttack>3</RequiredAttack><AttackStat><Base>3</Base></AttackStat><WeaponType>Triangular</WeaponType></ItemDescription>
    <ItemDescription><Name>Overpower</Name><Description>Weapons hit 20% harder.</Description><Type>GunCluster</Type><RequiredAttack>4</RequiredAttack><AttackStat><Base>4</Base></AttackStat></ItemDescription>
    <ItemDescription><Name>Hex Spark</Name><Description>Fires a hexagon of sparks at the aimed point.</Description><Type>GunCluster</Type><RequiredAttack>5</RequiredAttack><AttackStat><Base>5</Base></AttackStat><WeaponType>HexShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Razor Spark</Name><Description>Fires jagged lasers at the aimed point.</Description><Type>GunCluster</Type><RequiredAttack>6</RequiredAttack><AttackStat><Base>6</Base></AttackStat><WeaponType>RazorShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Alnetix Spark</Name><Description>Fires the devastating Alnetix shot.</Description><Type>GunCluster</Type><RequiredAttack>7</RequiredAttack><AttackStat><Base>7</Base></AttackStat><WeaponType>AlnetixShot</WeaponType></ItemDescription>
    <!-- Row 1: Agility atoms -->
    <ItemDescription><Name>Thruster</Name><Description>Turns and strafes faster.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>ThrusterCluster</Type><RequiredAgility>1</RequiredAgility><AgilityStat><Base>1</Base></AgilityStat></ItemDescription>
    <ItemDescription><Name>Journeyman</Name><Description>Raises forward and side thrust.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>ThrusterCluster</Type><RequiredAgility>2</RequiredAgility><AgilityStat><Base>2</Base></AgilityStat></ItemDescription>
    <ItemDescription><Name>Homing Spark</Name><Description>Fires a spark that follows the target.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAgility>3</RequiredAgility><AgilityStat><Base>3</Base></AgilityStat><WeaponType>HomingShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Rapid Tri Spark</Name><Description>Fires triangles of sparks rapidly.</Description><Type>GunCluster</Type><RequiredAgility>4</RequiredAgility><AgilityStat><Base>4</Base></AgilityStat><WeaponType>RapidTri</WeaponType></ItemDescription>
    <ItemDescription><Name>Seeker Spark</Name><Description>Fires a spark straight at the target.</Description><Type>GunCluster</Type><RequiredAgility>5</RequiredAgility><AgilityStat><Base>5</Base></AgilityStat><WeaponType>SeekShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Tornado Spark</Name><Description>Fires three sparks that curve as they fly.</Description><Type>GunCluster</Type><RequiredAgility>6</RequiredAgility><AgilityStat><Base>6</Base></AgilityStat><WeaponType>TornadoShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Fang Spark</Name><Description>Fires a ring of six fangs at the target.</Description><Type>GunCluster</Type><RequiredAgility>7</RequiredAgility><AgilityStat><Base>7</Base></AgilityStat><WeaponType>Fangs</WeaponType></ItemDescription>
    <!-- Row 2: Speed atoms -->
    <ItemDescription><Name>Engine</Name><Description>Flies forward and backward faster.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>EngineCluster</Type><RequiredSpeed>1</RequiredSpeed><SpeedStat><Base>1</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Rapid Spark</Name><Description>Fires fast sparks rapidly.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredSpeed>2</RequiredSpeed><SpeedStat><Base>2</Base></SpeedStat><WeaponType>RapidFire</WeaponType></ItemDescription>
    <ItemDescription><Name>Adventurer</Name><Description>Raises forward thrust.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>EngineCluster</Type><RequiredSpeed>3</RequiredSpeed><SpeedStat><Base>3</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Boost</Name><Description>Double-tap forward or backward to dash.</Description><Type>EngineCluster</Type><RequiredSpeed>4</RequiredSpeed><SpeedStat><Base>4</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Slowing Spark</Name><Description>Fires sparks that slow down what they hit.</Description><Type>GunCluster</Type><RequiredSpeed>5</RequiredSpeed><SpeedStat><Base>5</Base></SpeedStat><WeaponType>SlowingShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Rapid Hex Spark</Name><Description>Fires hexagons of sparks rapidly.</Description><Type>GunCluster</Type><RequiredSpeed>6</RequiredSpeed><SpeedStat><Base>6</Base></SpeedStat><WeaponType>RapidHex</WeaponType></ItemDescription>
    <ItemDescription><Name>Astro Spark</Name><Description>Fires six sparks from around the core.</Description><Type>GunCluster</Type><RequiredSpeed>7</RequiredSpeed><SpeedStat><Base>7</Base></SpeedStat><WeaponType>AstroWarShot</WeaponType></ItemDescription>
    <!-- Row 3: Gravity atoms -->
    <ItemDescription><Name>Orbiter</Name><Description>Pulls from farther and regenerates faster.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>OrbitingCluster</Type><RequiredGravity>1</RequiredGravity><GravityStat><Base>1</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Calm</Name><Description>Regenerates faster while standing still.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>OrbitingCluster</Type><RequiredGravity>2</RequiredGravity><GravityStat><Base>2</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Leech Spark</Name><Description>Fires sparks that drain enemy health.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredGravity>3</RequiredGravity><GravityStat><Base>3</Base></GravityStat><WeaponType>LeechShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Friction Field</Name><Description>Slows enemies inside the gravity field.</Description><Type>OrbitingCluster</Type><RequiredGravity>4</RequiredGravity><GravityStat><Base>4</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Prism Spark</Name><Description>Fires a butterfly of light.</Description><Type>GunCluster</Type><RequiredGravity>5</RequiredGravity><GravityStat><Base>5</Base></GravityStat><WeaponType>PrismShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Blob Spark</Name><Description>Fires a blob that grows and bursts.</Description><Type>GunCluster</Type><RequiredGravity>6</RequiredGravity><GravityStat><Base>6</Base></GravityStat><WeaponType>BlobLegacyShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Beam Spark</Name><Description>Fires a piercing beam.</Description><Type>GunCluster</Type><RequiredGravity>7</RequiredGravity><GravityStat><Base>7</Base></GravityStat><WeaponType>Beam</WeaponType></ItemDescription>
    <!-- Row 4: Capacity atoms -->
    <ItemDescription><Name>Battery</Name><Description>Stores more energy.</Description><InitiallyEnabled>true</InitiallyEnabled><RequiredCapacity>1</RequiredCapacity><CapacityStat><Base>1</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Efficiency</Name><Description>Weapons cost 25% less energy.</Description><InitiallyEnabled>true</InitiallyEnabled><RequiredCapacity>2</RequiredCapacity><CapacityStat><Base>2</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Capacitor</Name><Description>Stores more energy.</Description><InitiallyEnabled>true</InitiallyEnabled><RequiredCapacity>3</RequiredCapacity><CapacityStat><Base>3</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Fire Spark</Name><Description>Fires a spark that bursts into flames.</Description><Type>GunCluster</Type><RequiredCapacity>4</RequiredCapacity><CapacityStat><Base>4</Base></CapacityStat><WeaponType>FireShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Miracle</Name><Description>Revives you at half energy, once a minute.</Description><RequiredCapacity>5</RequiredCapacity><CapacityStat><Base>5</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Cluster Spark</Name><Description>Fires a shot that splits near the target.</Description><Type>GunCluster</Type><RequiredCapacity>6</RequiredCapacity><CapacityStat><Base>6</Base></CapacityStat><WeaponType>ClusterShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Reactor</Name><Description>Stores much more energy.</Description><RequiredCapacity>7</RequiredCapacity><CapacityStat><Base>7</Base></CapacityStat></ItemDescription>
    <!-- Row 5: Defense atoms -->
    <ItemDescription><Name>Shield</Name><Description>Raises defensive power.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>ShieldCluster</Type><RequiredDefense>1</RequiredDefense><DefenseStat><Base>1</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Rear Guard</Name><Description>Halves damage from shots at your back.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>ShieldCluster</Type><RequiredDefense>2</RequiredDefense><DefenseStat><Base>2</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Bullet Shield</Name><Description>Fire to raise a shield of sparks.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredDefense>3</RequiredDefense><DefenseStat><Base>3</Base></DefenseStat><WeaponType>BulletShield</WeaponType></ItemDescription>
    <ItemDescription><Name>Shield Of Life</Name><Description>10% chance to turn damage into energy.</Description><Type>ShieldCluster</Type><RequiredDefense>4</RequiredDefense><DefenseStat><Base>4</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Restibo Spark</Name><Description>Fires a smoking spark.</Description><Type>GunCluster</Type><RequiredDefense>5</RequiredDefense><DefenseStat><Base>5</Base></DefenseStat><WeaponType>RestiboShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Shield Of Vengence</Name><Description>5% chance to reflect damage.</Description><Type>ShieldCluster</Type><RequiredDefense>6</RequiredDefense><DefenseStat><Base>6</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Shield Of Gamble</Name><Description>Damage may be doubled or reflected threefold.</Description><Type>ShieldCluster</Type><RequiredDefense>7</RequiredDefense><DefenseStat><Base>7</Base></DefenseStat></ItemDescription>
    <!-- Row 6: Stealth atoms -->
    <ItemDescription><Name>Veil</Name><Description>Harder for enemies to detect.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>OrbitingCluster</Type><RequiredStealth>1</RequiredStealth><StealthStat><Base>1</Base></StealthStat></ItemDescription>
    <ItemDescription><Name>Stealth Spark</Name><Description>Fires sparks that may ignore defense.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredStealth>2</RequiredStealth><StealthStat><Base>2</Base></StealthStat><WeaponType>StealthShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Stun Spark</Name><Description>Fires sparks that stun enemies.</Description><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredStealth>3</RequiredStealth><StealthStat><Base>3</Base></StealthStat><WeaponType>StunShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Shade</Name><Description>Harder for enemies to detect.</Description><Type>OrbitingCluster</Type><RequiredStealth>4</RequiredStealth><StealthStat><Base>4</Base></StealthStat></ItemDescription>
    <ItemDescription><Name>Fuzzle Spark</Name><Description>Fires a fairy spark.</Description><Type>GunCluster</Type><RequiredStealth>5</RequiredStealth><StealthStat><Base>5</Base></StealthStat><WeaponType>Fuzzle</WeaponType></ItemDescription>
    <ItemDescription><Name>Furdoom Spark</Name><Description>Fires a sheet of noodle beams.</Description><Type>GunCluster</Type><RequiredStealth>6</RequiredStealth><StealthStat><Base>6</Base></StealthStat><WeaponType>FurdoomShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Phantom</Name><Description>Much harder for enemies to detect.</Description><Type>OrbitingCluster</Type><RequiredStealth>7</RequiredStealth><StealthStat><Base>7</Base></StealthStat></ItemDescription>
  </Items>
</InventoryDescription>
";

        /// <summary>
        /// The special items as InventoryDescription XML. Only row 0 is read: item i needs 3 atoms
        /// of atom type i and adds 5 to that stat, and easter egg i enables it. Omega 13 is one of
        /// them, since enemies draw their clusters from any cell of the grid above and an enemy's
        /// Omega 13 would start the player's Omega scene.
        /// </summary>
        public const string EasterEggs = @"<InventoryDescription>
  <Items>
    <ItemDescription><Name>Ruby</Name><Description>A rare crystal of attack atoms.</Description><Type>OrbitingCluster</Type><RequiredAttack>3</RequiredAttack><AttackStat><Base>5</Base></AttackStat></ItemDescription>
    <ItemDescription><Name>Amber</Name><Description>A rare crystal of agility atoms.</Description><Type>OrbitingCluster</Type><RequiredAgility>3</RequiredAgility><AgilityStat><Base>5</Base></AgilityStat></ItemDescription>
    <ItemDescription><Name>Topaz</Name><Description>A rare crystal of speed atoms.</Description><Type>OrbitingCluster</Type><RequiredSpeed>3</RequiredSpeed><SpeedStat><Base>5</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Emerald</Name><Description>A rare crystal of gravity atoms.</Description><Type>OrbitingCluster</Type><RequiredGravity>3</RequiredGravity><GravityStat><Base>5</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Omega 13</Name><Description>Strikes all nearby enemies. Needs 5000 energy.</Description><Type>GunCluster</Type><RequiredCapacity>3</RequiredCapacity><CapacityStat><Base>5</Base></CapacityStat><WeaponType>Omega13</WeaponType></ItemDescription>
    <ItemDescription><Name>Sapphire</Name><Description>A rare crystal of defense atoms.</Description><Type>OrbitingCluster</Type><RequiredDefense>3</RequiredDefense><DefenseStat><Base>5</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Amethyst</Name><Description>A rare crystal of stealth atoms.</Description><Type>OrbitingCluster</Type><RequiredStealth>3</RequiredStealth><StealthStat><Base>5</Base></StealthStat></ItemDescription>
  </Items>
</InventoryDescription>
";

        #endregion
    }
}
