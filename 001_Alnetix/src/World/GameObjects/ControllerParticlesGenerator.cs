/*
 * Manages the particle effects of one controller object: a fixed pool of 300 bond particles, a
 * shiny core particle, the core's own particles, one engine particle per engine atom, optional
 * boss particles, and trail particles left along the engine atoms' paths. The constructor
 * registers the bond pool with the global particles engine. InitializeParticles must run before
 * any method that reads mCore or mShinyCoreParticle. Bond particles are spread round-robin over
 * non-orbiting clusters. Engine particles and previous trail positions follow mEngineAtoms index
 * by index. Particles are released by setting NeedRemoval rather than by removing them from the
 * engine directly.
 */
using System.Collections.Generic;
using Alnetix.World.Clusters;
using Alnetix.World.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Alnetix.World.GameObjects
{
    internal class ControllerParticlesGenerator : IDisposable
    {
        /// <summary>
        /// Size passed for every trail particle emitted in Update.
        /// </summary>
        private const float TRAILING_PARTICLE_SIZE = 274F;
        private static readonly Vector3[] TAIL_DIRS = new[]{ (Vector3.Up - Vector3.Forward)/100f, (-Vector3.Right - Vector3.Up - Vector3.Forward)/100f, (Vector3.Right - Vector3.Up - Vector3.Forward)/100f};

        private ControllerObject mController;
        private ControllerCore mCore;
        /// <summary>
        /// Stays null until LoadBossParticles runs, which is why Dispose checks it.
        /// </summary>
        private List<CoreParticle> mBossParticles;
        /// <summary>
        /// Filled with exactly 300 particles in the constructor, so the capacity matches.
        /// </summary>
        private List<BondParticle> mBondParticles = new List<BondParticle>(300);
        private List<EngineParticle> mEngineParticles = new List<EngineParticle>();
        /// <summary>
        /// Index i here matches index i of mEngineParticles and of mPrevEnginePos.
        /// </summary>
        private List<Atom> mEngineAtoms = new List<Atom>();
        private ShinyCoreParticle mShinyCoreParticle;
        /// <summary>
        /// Last trail emission point per engine atom; it is swapped with mNewEnginePos each moving
        /// frame.
        /// </summary>
        private List<Vector3> mPrevEnginePos = new List<Vector3>();
        private List<Vector3> mNewEnginePos = new List<Vector3>();
        /// <summary>
        /// Current alpha byte; SetAlpha keeps it between 31 and 255.
        /// </summary>
        private byte mAlpha = 255;
        /// <summary>
        /// Only the first mNumVisibleBonds bond particles get mAlpha; the rest get 0.
        /// </summary>
        private int mNumVisibleBonds = 300;
        private Vector3 mPrevLocation;
        /// <summary>
        /// Controller diffuse color moved 30% toward white, used for engine and trail particles.
        /// </summary>
        private Color mTrailColor;

        /// <summary>
        /// Each bond particle starts with no cluster, a random value in 0..1 and white color;
        /// UpdateBond assigns clusters later.
        /// </summary>
        public ControllerParticlesGenerator(ControllerObject controller)
        {
            mController = controller;
            mPrevLocation = mController.Position;
            mTrailColor = Color.Lerp(mController.DiffuseColor, Color.White, 0.3f);

            for (int i = 0; i < 300; ++i)
                mBondParticles.Add(GameWorld.ParticlesEngine.AddBondParticle(mController, null, RandomHelper.RandomFloat(0f, 1f), Color.White));
        }

        /// <summary>
        /// mCore must exist before its config type can load the controller's stats, and its
        /// particles are then added to the global engine.
        /// </summary>
        public void InitializeParticles(float coreRadius)
        {
            var particlesEngine = GameWorld.ParticlesEngine;
            mShinyCoreParticle = new ShinyCoreParticle(mController);
            particlesEngine.Add(ParticleType.Charge1, mShinyCoreParticle);
            mCore = new ControllerCore(mController, coreRadius);
            mController.Stats.LoadCoreStats(ControllerCore.GetStats(mCore.ConfigType));
            mCore.CoreParticles.ForEach(particle => particlesEngine.Add(particle));
        }

        ~ControllerParticlesGenerator() { Dispose(false); }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// mCore.Dispose runs only on an explicit Dispose; the particle lists are flagged for
        /// removal on both paths.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                mCore.Dispose();
            }
            mController = null;
            mCore = null;

            if (mBossParticles != null)
            {
                mBossParticles.ForEach(particle => particle.NeedRemoval = true);
                mBossParticles.Clear();
                mBossParticles = null;
            }

            mBondParticles.ForEach(particle => particle.NeedRemoval = true);
            mBondParticles.Clear(); mBondParticles = null;

            mEngineParticles.ForEach(particle => particle.NeedRemoval = true);
            mEngineParticles.Clear(); mEngineParticles = null;

            mShinyCoreParticle.NeedRemoval = true; mShinyCoreParticle = null;
        }

        public ControllerCore ControllerCore { get  { return mCore; } }
        internal ShinyCoreParticle ShinyCoreParticle { get { return mShinyCoreParticle; } }

        public List<CoreParticle> CoreParticles { get { return mCore.CoreParticles; } }
        public List<BondParticle> BondParticles { get { return mBondParticles; } }

        /// <summary>
        /// Bond particle k goes to cluster k mod n, so with 3 clusters and 300 bonds each cluster
        /// gets 100. Each cluster's color is its first child's color moved 30% toward white, or
        /// white if it has no children, with alpha mAlpha. With no non-orbiting clusters every bond
        /// is hidden instead.
        /// </summary>
        public void UpdateBond()
        {
            var clusters = mController.AtomClusterList.FindAll(cluster => !(cluster is OrbitingCluster));
            var nbClusters = clusters.Count;
            if (nbClusters == 0)
                mBondParticles.ForEach(particle => particle.Alpha = 0);
            else
            {
                var colors = new Color[nbClusters];
                var i = 0;
                foreach (var cluster in clusters)
                {
                    colors[i] = cluster.Children.Count > 0 ? Color.Lerp(cluster.Children[0].DiffuseColor, Color.White, 0.3f) : Color.White;
                    colors[i].A = mAlpha;
                    i++;
                }

                i = 0;
                foreach (var particle in mBondParticles)
                {
                    particle.AtomCluster = clusters[i];
                    particle.Color = colors[i];
                    i = (i+1) % nbClusters;
                }
            }
        }

        /// <summary>
        /// Only engine clusters produce engine particles, one per child atom.
        /// </summary>
        public void AddBond(AtomCluster cluster)
        {
            if (cluster is EngineCluster)
                cluster.Children.ForEach(atom => AddEngineAtom(atom));
        }

        /// <summary>
        /// Runs for any cluster type. Each child triggers a full rebuild of the engine particles
        /// even when the atom was never an engine atom.
        /// </summary>
        public void RemoveBond(AtomCluster cluster)
        {
            cluster.Children.ForEach(atom => RemoveEngineAtom(atom));
        }

        /// <summary>
        /// Maps 0..1 to 31..255: 0 gives 31, 0.5 gives 143, 1 gives 255.
        /// </summary>
        public void SetAlpha(float alphaPercentange)
        {
            mAlpha = (byte)(alphaPercentange * 224f + 31f);
            mCore.SetAlpha(mAlpha);
            mShinyCoreParticle.Alpha = mAlpha;
            mEngineParticles.ForEach(particle => particle.Alpha = mAlpha);

            var i = 0;
            // i is read before it is incremented, so particles 0 to mNumVisibleBonds-1 get mAlpha.
            mBondParticles.ForEach(particle => particle.Alpha = (mNumVisibleBonds <= i++) ? (byte)0 : mAlpha);
        }

        /// <summary>
        /// The bond count changes only while a non-orbiting cluster exists; otherwise UpdateBond
        /// already keeps all bonds hidden.
        /// </summary>
        public void SetVisibleParticles(float visiblePercentage)
        {
            mCore.SetVisibleParticles(visiblePercentage);
            if (mController.AtomClusterList.Exists(cluster => !(cluster is OrbitingCluster)))
            {
                // Never fewer than 20 bonds: 0.5 gives 150, 0.01 gives 3, which is raised to 20.
                mNumVisibleBonds = Math.Max(20, (int)(visiblePercentage * mBondParticles.Count));
                var i = 0;
                mBondParticles.ForEach(particle => particle.Alpha = (mNumVisibleBonds <= i++) ? (byte)0 : mAlpha);
            }
        }

        /// <summary>
        /// Swaps in a new core and returns the old one. The old core's particles are flagged only
        /// around one global engine Update and unflagged afterwards, so the returned core's
        /// particles come back with NeedRemoval false. Stats, diffuse color, trail color and engine
        /// particle colors then follow the new core's config type.
        /// </summary>
        public ControllerCore ReplaceCore(ControllerCore core)
        {
            var ret = mCore;

            var particlesEngine = GameWorld.ParticlesEngine;
            if (ret.CoreParticles != null)
            {

                ret.CoreParticles.ForEach(particle => particle.NeedRemoval = true);
                particlesEngine.Update();
                ret.CoreParticles.ForEach(particle => particle.NeedRemoval = false);
            }
            mCore = core;
            mCore.CoreParticles.ForEach(particle => particlesEngine.Add(particle));
            mController.Stats.LoadCoreStats(ControllerCore.GetStats(core.ConfigType));
            mController.DiffuseColor = ColorMap.GetModelColor(core.ConfigType);
            mTrailColor = Color.Lerp(mController.DiffuseColor, Color.White, 0.3f);
            mEngineParticles.ForEach(particle => particle.Color = mTrailColor);

            // The new core gets the current alpha, so a faded controller stays faded after the
            // swap.
            mCore.RefreshVisibleCores();
            mCore.SetAlpha(mAlpha);

            return ret;
        }

        /// <summary>
        /// Adds 15 revolving particles in 5 groups of 3, with j from 0 to 2 as the third component.
        /// The first component is 2π times RandomHelper.Random(100)/100.
        /// </summary>
        public void LoadBossParticles()
        {
            mBossParticles = new List<CoreParticle>();

            for (int i = 0; i < 5; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {                    
                    var particle = CoreParticle.CreateRevolvingCoreParticle(mController, new Vector3((float)Math.PI * 2f * RandomHelper.Random(100)/100f, 3f, j), Color.White, 600f);
                    mBossParticles.Add(particle);
                    GameWorld.ParticlesEngine.Add(particle);
                }
            }
        }

        /// <summary>
        /// Appends to both lists together to keep them index-aligned.
        /// </summary>
        public void AddEngineAtom(Atom atom)
        {
            var particlesEngine = GameWorld.ParticlesEngine;
            var particle = new EngineParticle(atom, mTrailColor);
            particlesEngine.Add(ParticleType.Charge1, particle);
            mEngineParticles.Add(particle);
            mEngineAtoms.Add(atom);
        }

        public void RemoveEngineAtom(Atom atom)
        {
            mEngineAtoms.Remove(atom);
            // All engine particles are rebuilt from the remaining atoms, so the particle list
            // stays index-aligned with mEngineAtoms. The trail positions start again from each
            // atom's own.
            mPrevEnginePos.Clear();
            mEngineParticles.ForEach(particle => particle.NeedRemoval = true);
            mEngineParticles.Clear();

            var particlesEngine = GameWorld.ParticlesEngine;
            // New particles use the current trail color.
            mEngineAtoms.ForEach(a => { var particle = new EngineParticle(a, mTrailColor); particlesEngine.Add(ParticleType.Charge1, particle); mEngineParticles.Add(particle); });
        }

        public void Update()
        {
            var speedSquared = mController.LinearVelocity.LengthSquared();
            // Engine glow reaches full alpha at a squared speed of 100 (speed 10); a squared speed
            // of 50 gives 127.
            var engineAlpha = (byte)Math.Min(255f, speedSquared * 255f / 100f);
            mEngineParticles.ForEach(particle => particle.Alpha = engineAlpha);

            // Trails are laid only when speed exceeds 1.
            if (speedSquared > 1f)
            {
                mNewEnginePos.Clear();
                var index = 0;
                mEngineAtoms.ForEach(atom =>
                {
                    // An atom with no stored position, either new or after a rebuild, starts at
                    // its own position, so its distance is 0 and it emits nothing this frame.
                    Vector3 prevPos = (index >= mPrevEnginePos.Count) ? atom.Position : mPrevEnginePos[index];
                    var distance = Vector3.Distance(prevPos, atom.Position);
                    // One particle per 0.05 units of travel: a distance of 0.23 gives 4.
                    int count = (int)(distance/0.05f);
                    float lifeSpan = 350f - GameWorld.ElapsedUpdateTime;
                    // Particles nearer the old position start with less life. With 16 elapsed and
                    // distance 0.2, timeSpan is 4 and the lifespans are 334, 338, 342, 346.
                    var timeSpan = GameWorld.ElapsedUpdateTime * 0.05f / distance;
                    Vector3 increment = Vector3.Normalize(atom.Position - prevPos) * 0.05f;
                    for (int i = 0; i < count; ++i)
                    {
                        GameWorld.ParticlesEngine.AddTrailParticle(prevPos, mTrailColor, TRAILING_PARTICLE_SIZE, lifeSpan, 350f);
                        prevPos += increment;
                        lifeSpan += timeSpan;
                    }
                    // The last stepped point is stored instead of the atom position, so travel
                    // under 0.05 carries over to the next frame.
                    mNewEnginePos.Add(prevPos);
                    ++index;
                });

                // Swaps the two lists so both are reused instead of allocated each frame.
                var oldPrevEngine = mPrevEnginePos;
                mPrevEnginePos = mNewEnginePos;
                mNewEnginePos = oldPrevEngine;
            }
        }

        /// <summary>
        /// Draws this controller's shiny, engine, bond and core particles through a temporary
        /// engine that is filled, updated, drawn and cleared. Boss particles are not included.
        /// </summary>
        public void Draw()
        {
            var particleEngine = new ParticlesEngine();
            particleEngine.Add(ParticleType.Charge1, mShinyCoreParticle);
            mEngineParticles.ForEach(particle => particleEngine.Add(ParticleType.Charge1, particle));
            mBondParticles.ForEach(particle => particleEngine.Add(particle));
            mCore.CoreParticles.ForEach(particle => particleEngine.Add(particle));
            particleEngine.Update();
            particleEngine.Draw();
            particleEngine.Clear();
        }
    }
}
