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
    <ItemDescription><Name>Basic Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAttack>1</RequiredAttack><AttackStat><Base>1</Base></AttackStat><WeaponType>Basic</WeaponType></ItemDescription>
    <ItemDescription><Name>Twin Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAttack>2</RequiredAttack><AttackStat><Base>2</Base></AttackStat><WeaponType>TwinShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Triangle Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAttack>3</RequiredAttack><AttackStat><Base>3</Base></AttackStat><WeaponType>Triangular</WeaponType></ItemDescription>
    <ItemDescription><Name>Overpower</Name><Type>GunCluster</Type><RequiredAttack>4</RequiredAttack><AttackStat><Base>4</Base></AttackStat></ItemDescription>
    <ItemDescription><Name>Hex Spark</Name><Type>GunCluster</Type><RequiredAttack>5</RequiredAttack><AttackStat><Base>5</Base></AttackStat><WeaponType>HexShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Razor Spark</Name><Type>GunCluster</Type><RequiredAttack>6</RequiredAttack><AttackStat><Base>6</Base></AttackStat><WeaponType>RazorShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Alnetix Spark</Name><Type>GunCluster</Type><RequiredAttack>7</RequiredAttack><AttackStat><Base>7</Base></AttackStat><WeaponType>AlnetixShot</WeaponType></ItemDescription>
    <!-- Row 1: Agility atoms -->
    <ItemDescription><Name>Thruster</Name><InitiallyEnabled>true</InitiallyEnabled><Type>ThrusterCluster</Type><RequiredAgility>1</RequiredAgility><AgilityStat><Base>1</Base></AgilityStat></ItemDescription>
    <ItemDescription><Name>Journeyman</Name><InitiallyEnabled>true</InitiallyEnabled><Type>ThrusterCluster</Type><RequiredAgility>2</RequiredAgility><AgilityStat><Base>2</Base></AgilityStat></ItemDescription>
    <ItemDescription><Name>Homing Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredAgility>3</RequiredAgility><AgilityStat><Base>3</Base></AgilityStat><WeaponType>HomingShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Rapid Tri Spark</Name><Type>GunCluster</Type><RequiredAgility>4</RequiredAgility><AgilityStat><Base>4</Base></AgilityStat><WeaponType>RapidTri</WeaponType></ItemDescription>
    <ItemDescription><Name>Seeker Spark</Name><Type>GunCluster</Type><RequiredAgility>5</RequiredAgility><AgilityStat><Base>5</Base></AgilityStat><WeaponType>SeekShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Tornado Spark</Name><Type>GunCluster</Type><RequiredAgility>6</RequiredAgility><AgilityStat><Base>6</Base></AgilityStat><WeaponType>TornadoShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Fang Spark</Name><Type>GunCluster</Type><RequiredAgility>7</RequiredAgility><AgilityStat><Base>7</Base></AgilityStat><WeaponType>Fangs</WeaponType></ItemDescription>
    <!-- Row 2: Speed atoms -->
    <ItemDescription><Name>Engine</Name><InitiallyEnabled>true</InitiallyEnabled><Type>EngineCluster</Type><RequiredSpeed>1</RequiredSpeed><SpeedStat><Base>1</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Rapid Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredSpeed>2</RequiredSpeed><SpeedStat><Base>2</Base></SpeedStat><WeaponType>RapidFire</WeaponType></ItemDescription>
    <ItemDescription><Name>Adventurer</Name><InitiallyEnabled>true</InitiallyEnabled><Type>EngineCluster</Type><RequiredSpeed>3</RequiredSpeed><SpeedStat><Base>3</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Boost</Name><Type>EngineCluster</Type><RequiredSpeed>4</RequiredSpeed><SpeedStat><Base>4</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Slowing Spark</Name><Type>GunCluster</Type><RequiredSpeed>5</RequiredSpeed><SpeedStat><Base>5</Base></SpeedStat><WeaponType>SlowingShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Rapid Hex Spark</Name><Type>GunCluster</Type><RequiredSpeed>6</RequiredSpeed><SpeedStat><Base>6</Base></SpeedStat><WeaponType>RapidHex</WeaponType></ItemDescription>
    <ItemDescription><Name>Astro Spark</Name><Type>GunCluster</Type><RequiredSpeed>7</RequiredSpeed><SpeedStat><Base>7</Base></SpeedStat><WeaponType>AstroWarShot</WeaponType></ItemDescription>
    <!-- Row 3: Gravity atoms -->
    <ItemDescription><Name>Orbiter</Name><InitiallyEnabled>true</InitiallyEnabled><Type>OrbitingCluster</Type><RequiredGravity>1</RequiredGravity><GravityStat><Base>1</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Calm</Name><InitiallyEnabled>true</InitiallyEnabled><Type>OrbitingCluster</Type><RequiredGravity>2</RequiredGravity><GravityStat><Base>2</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Leech Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredGravity>3</RequiredGravity><GravityStat><Base>3</Base></GravityStat><WeaponType>LeechShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Friction Field</Name><Type>OrbitingCluster</Type><RequiredGravity>4</RequiredGravity><GravityStat><Base>4</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Prism Spark</Name><Type>GunCluster</Type><RequiredGravity>5</RequiredGravity><GravityStat><Base>5</Base></GravityStat><WeaponType>PrismShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Blob Spark</Name><Type>GunCluster</Type><RequiredGravity>6</RequiredGravity><GravityStat><Base>6</Base></GravityStat><WeaponType>BlobLegacyShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Beam Spark</Name><Type>GunCluster</Type><RequiredGravity>7</RequiredGravity><GravityStat><Base>7</Base></GravityStat><WeaponType>Beam</WeaponType></ItemDescription>
    <!-- Row 4: Capacity atoms -->
    <ItemDescription><Name>Battery</Name><InitiallyEnabled>true</InitiallyEnabled><RequiredCapacity>1</RequiredCapacity><CapacityStat><Base>1</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Efficiency</Name><InitiallyEnabled>true</InitiallyEnabled><RequiredCapacity>2</RequiredCapacity><CapacityStat><Base>2</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Capacitor</Name><InitiallyEnabled>true</InitiallyEnabled><RequiredCapacity>3</RequiredCapacity><CapacityStat><Base>3</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Fire Spark</Name><Type>GunCluster</Type><RequiredCapacity>4</RequiredCapacity><CapacityStat><Base>4</Base></CapacityStat><WeaponType>FireShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Miracle</Name><RequiredCapacity>5</RequiredCapacity><CapacityStat><Base>5</Base></CapacityStat></ItemDescription>
    <ItemDescription><Name>Cluster Spark</Name><Type>GunCluster</Type><RequiredCapacity>6</RequiredCapacity><CapacityStat><Base>6</Base></CapacityStat><WeaponType>ClusterShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Reactor</Name><RequiredCapacity>7</RequiredCapacity><CapacityStat><Base>7</Base></CapacityStat></ItemDescription>
    <!-- Row 5: Defense atoms -->
    <ItemDescription><Name>Shield</Name><InitiallyEnabled>true</InitiallyEnabled><Type>ShieldCluster</Type><RequiredDefense>1</RequiredDefense><DefenseStat><Base>1</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Rear Guard</Name><InitiallyEnabled>true</InitiallyEnabled><Type>ShieldCluster</Type><RequiredDefense>2</RequiredDefense><DefenseStat><Base>2</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Bullet Shield</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredDefense>3</RequiredDefense><DefenseStat><Base>3</Base></DefenseStat><WeaponType>BulletShield</WeaponType></ItemDescription>
    <ItemDescription><Name>Shield Of Life</Name><Type>ShieldCluster</Type><RequiredDefense>4</RequiredDefense><DefenseStat><Base>4</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Restibo Spark</Name><Type>GunCluster</Type><RequiredDefense>5</RequiredDefense><DefenseStat><Base>5</Base></DefenseStat><WeaponType>RestiboShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Shield Of Vengence</Name><Type>ShieldCluster</Type><RequiredDefense>6</RequiredDefense><DefenseStat><Base>6</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Shield Of Gamble</Name><Type>ShieldCluster</Type><RequiredDefense>7</RequiredDefense><DefenseStat><Base>7</Base></DefenseStat></ItemDescription>
    <!-- Row 6: Stealth atoms -->
    <ItemDescription><Name>Veil</Name><InitiallyEnabled>true</InitiallyEnabled><Type>OrbitingCluster</Type><RequiredStealth>1</RequiredStealth><StealthStat><Base>1</Base></StealthStat></ItemDescription>
    <ItemDescription><Name>Stealth Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredStealth>2</RequiredStealth><StealthStat><Base>2</Base></StealthStat><WeaponType>StealthShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Stun Spark</Name><InitiallyEnabled>true</InitiallyEnabled><Type>GunCluster</Type><RequiredStealth>3</RequiredStealth><StealthStat><Base>3</Base></StealthStat><WeaponType>StunShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Shade</Name><Type>OrbitingCluster</Type><RequiredStealth>4</RequiredStealth><StealthStat><Base>4</Base></StealthStat></ItemDescription>
    <ItemDescription><Name>Fuzzle Spark</Name><Type>GunCluster</Type><RequiredStealth>5</RequiredStealth><StealthStat><Base>5</Base></StealthStat><WeaponType>Fuzzle</WeaponType></ItemDescription>
    <ItemDescription><Name>Furdoom Spark</Name><Type>GunCluster</Type><RequiredStealth>6</RequiredStealth><StealthStat><Base>6</Base></StealthStat><WeaponType>FurdoomShot</WeaponType></ItemDescription>
    <ItemDescription><Name>Phantom</Name><Type>OrbitingCluster</Type><RequiredStealth>7</RequiredStealth><StealthStat><Base>7</Base></StealthStat></ItemDescription>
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
    <ItemDescription><Name>Ruby</Name><Type>OrbitingCluster</Type><RequiredAttack>3</RequiredAttack><AttackStat><Base>5</Base></AttackStat></ItemDescription>
    <ItemDescription><Name>Amber</Name><Type>OrbitingCluster</Type><RequiredAgility>3</RequiredAgility><AgilityStat><Base>5</Base></AgilityStat></ItemDescription>
    <ItemDescription><Name>Topaz</Name><Type>OrbitingCluster</Type><RequiredSpeed>3</RequiredSpeed><SpeedStat><Base>5</Base></SpeedStat></ItemDescription>
    <ItemDescription><Name>Emerald</Name><Type>OrbitingCluster</Type><RequiredGravity>3</RequiredGravity><GravityStat><Base>5</Base></GravityStat></ItemDescription>
    <ItemDescription><Name>Omega 13</Name><Type>GunCluster</Type><RequiredCapacity>3</RequiredCapacity><CapacityStat><Base>5</Base></CapacityStat><WeaponType>Omega13</WeaponType></ItemDescription>
    <ItemDescription><Name>Sapphire</Name><Type>OrbitingCluster</Type><RequiredDefense>3</RequiredDefense><DefenseStat><Base>5</Base></DefenseStat></ItemDescription>
    <ItemDescription><Name>Amethyst</Name><Type>OrbitingCluster</Type><RequiredStealth>3</RequiredStealth><StealthStat><Base>5</Base></StealthStat></ItemDescription>
  </Items>
</InventoryDescription>
";

        #endregion
    }
}
