/*
 * Builds and drives the particle cloud drawn as a controller's core. A static constructor fills
 * two tables indexed by config type: one holds the routine that lays out particles, the other a
 * stats row. Each instance runs the routine chosen by its config type once, filling its own
 * particle list. The visibility methods then set each particle's alpha from the stored alpha and a
 * visible count, so only the first N particles in the list show. Dispose disposes the particles
 * and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlnetixUtil;
using Alnetix;
using Alnetix.World.Configurations;
using Alnetix.World.Particles;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Alnetix.World.GameObjects {
	internal class ControllerCore : IDisposable {

		#region Private Fields

			/// <summary>
			/// Every layout routine has this shape and appends its particles to the list it is
			/// given.
			/// </summary>
			private delegate void CoreLoader(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius);

			private const int NUM_PARTICLES_PER_STRAND = 30;
			private const int NUM_TRIANGLE_INDICES = 6;
			private const float TRIANGLE_TIME_SEGMENTS = 8.0f;
			/// <summary>
			/// Pi/8 (about 0.3927), so the eight time offsets used by the gravity layout run from 0
			/// to 7*pi/8.
			/// </summary>
			private const float gTriangleTimeSegmentSize = (float)Math.PI/TRIANGLE_TIME_SEGMENTS;

			/// <summary>
			/// Both tables are indexed by (int)ConfigType and sized by ConfigTypeHelper.NumTypes,
			/// so every enum value used must fall below that count.
			/// </summary>
			private static readonly CoreLoader[] gLoaderMap;
			private static readonly ConfigStats[] gConfigStats;

			private ControllerObject mController;
			private List<CoreParticle> mCoreParticles = new List<CoreParticle>();
			private int mNumVisibleCores;
			private byte mAlpha = 255;
            private ConfigType configType;
		#endregion

		#region Constructor(s)

			static ControllerCore() {
				gLoaderMap =  new CoreLoader[ConfigTypeHelper.NumTypes];
				gConfigStats = new ConfigStats[ConfigTypeHelper.NumTypes];

				gLoaderMap[(int)ConfigType.Attack]   = LoadAttackCore;
				gLoaderMap[(int)ConfigType.Agility]  = LoadAgilityCore;
				gLoaderMap[(int)ConfigType.Speed]    = LoadSpeedCore;
				gLoaderMap[(int)ConfigType.Gravity]  = LoadGravityCore;
				gLoaderMap[(int)ConfigType.Capacity] = LoadCapacityCore;
				gLoaderMap[(int)ConfigType.Defense]  = LoadDefenseCore;
				gLoaderMap[(int)ConfigType.Stealth]  = LoadStealthCore;
				gLoaderMap[(int)ConfigType.Special]  = LoadDefaultCore;

				// Each stats row gives 6 to its own atom type and 3 to every other atom type it
				// visits.
				ConfigTypeHelper.ForEachAtom(configType => {
					ConfigStats stat = new ConfigStats();
					ConfigTypeHelper.ForEachAtom(type => {
						stat[type] = type == configType ? 6f : 3f;
					});
					gConfigStats[(int)configType] = stat;
				});

				// The Special row is written last with a flat 3 for every atom.
				ConfigStats defaultConfigStat = new ConfigStats();
				ConfigTypeHelper.ForEachAtom(type => {
					defaultConfigStat[type] = 3f;
				});
				gConfigStats[(int)ConfigType.Special] = defaultConfigStat;
			}

            public ControllerCore(ControllerObject controller, float coreRadius)
                : this(controller, controller.ConfigType, coreRadius) { }

			public ControllerCore(ControllerObject controller, ConfigType configType, float coreRadius) {
				mController = controller;

				// The routine is chosen by the configType argument, which can differ from
				// controller.ConfigType when the three-argument constructor is called directly.
				gLoaderMap[(int)configType](mCoreParticles, controller, coreRadius);
				// Every particle starts visible.
				mNumVisibleCores = mCoreParticles.Count;
                this.configType = configType;
			}

		#endregion

		#region Static Initializers

			private static void LoadDefaultCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Special);
				// 200 points on a sphere of radius coreRadius, each given its own random value
				// from 500 to 800.
				for(int i = 0; i < 200; ++i) {
					Vector3 pos = RandomHelper.RandomNormalizedVector3(coreRadius);
					coreParticles.Add(CoreParticle.CreateDefaultCoreParticle(controller, pos, modelColor, RandomHelper.Random(500, 800)));
				}
			}

			private static void LoadAttackCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = Color.Lerp(ColorMap.GetModelColor(ConfigType.Attack),Color.White,0.1f);
				// A step of 0.03 across [0, 2*pi) gives about 210 particles. The vector holds
				// curve parameters (8*theta, 1.6*theta, 2), not a position.
				for(float theta = 0f; theta < 2 * (float)Math.PI; theta += 0.03f) {
					coreParticles.Add(CoreParticle.CreateRevolvingCoreParticle(controller, new Vector3(8.0f * theta,1.6f * theta,2), modelColor, 250));
				}
			}

			private static void LoadAgilityCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Agility);
				// 11 theta values times 21 phi values gives about 231 particles. The vector holds
				// angles and the radius, not coordinates.
				for (float theta = 0; theta < (float)Math.PI; theta += 0.3f) {
					for (float phi = -(float)Math.PI; phi < (float)Math.PI; phi += 0.3f) {
						coreParticles.Add(CoreParticle.CreateAstroidalCoreParticle(controller, new Vector3(theta, phi, coreRadius), modelColor, 300.0f));
					}
				}
			}

			private static void LoadSpeedCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Speed);
				for (float theta = 0; theta < (float)Math.PI; theta += 0.3f) {
					for (float phi = -(float)Math.PI; phi < (float)Math.PI; phi += 0.3f) {
						coreParticles.Add(CoreParticle.CreateRoseCoreParticle(controller, new Vector3(theta, phi, coreRadius), modelColor, 300.0f));
					}
				}
			}

			private static void LoadGravityCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Gravity);
				// The 30 ordered pairs (m, n) with m != n in 0..5, each with 8 time offsets, give
				// 240 particles.
				for (int m = 0; m < NUM_TRIANGLE_INDICES; ++m) {
					for (int n = 0; n < NUM_TRIANGLE_INDICES; ++n) {
						if(m != n) {
							for (int i = 0; i < TRIANGLE_TIME_SEGMENTS; ++i) {							
								coreParticles.Add(CoreParticle.CreateTriangularCoreParticle(controller, new Vector3(m, n, coreRadius), gTriangleTimeSegmentSize * i, modelColor, 250.0f));
							}
						}
					}
				}
			}

			private static void LoadCapacityCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Capacity);
				// A coarser step of 0.05 gives about 126 particles. The parameters (3*theta,
				// 8*theta, 2) differ from the attack layout.
				for(float theta = 0f; theta < 2 * (float)Math.PI; theta += 0.05f) {
					coreParticles.Add(CoreParticle.CreateRevolvingCoreParticle(controller, new Vector3(3.0f * theta,8.0f * theta,2), modelColor, 250));
				}
			}

			private static void LoadDefenseCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Defense);
				// Theta steps by 0.6 across [-pi, pi), giving 11 values, times 21 phi values for
				// about 231 particles.
				for (float theta = -(float)Math.PI; theta < (float)Math.PI; theta += 0.6f) {
					for (float phi = -(float)Math.PI; phi < (float)Math.PI; phi += 0.3f) {
						coreParticles.Add(CoreParticle.CreateRipplingCoreParticle(controller, new Vector3(theta, phi, coreRadius), modelColor, 300.0f));
					}
				}
			}

			private static void LoadStealthCore(List<CoreParticle> coreParticles, ControllerObject controller, float coreRadius) {
				Color modelColor = ColorMap.GetModelColor(ConfigType.Stealth);
				float parametricBetween = 1/35f;//We want each particle's parametric value to be between 0 and 1.
				// There are 7 strands, each built around its own random center with its own scale,
				// which gives 210 particles.
				for (int i = 0; i < 7; ++i) {
					Vector3 center = RandomHelper.RandomNormalizedVector3(coreRadius);
					float parametricScale = (RandomHelper.Random(500,2000)/300);

					for (int p = 0; p < NUM_PARTICLES_PER_STRAND; ++p) {
						// p runs from 0 to 29, so the parametric value spans 0 to 29/35 (about
						// 0.83) and stays below 1.
						coreParticles.Add(CoreParticle.CreateStrandCoreParticle(controller, center, p * parametricBetween, parametricScale, modelColor, 200.0f));
					}
				}			
			}

		#endregion

		#region Public Properties

			public List<CoreParticle> CoreParticles {
				get { return mCoreParticles; }
			}

			public ControllerObject ControllerObject {
				get { return mController; }
			}

			public ParticleType ParticleType {
				// Reads the first particle. Every layout routine adds particles, but the list is
				// null after Dispose.
				get { return mCoreParticles[0].ParticleType; }
			}

            public ConfigType ConfigType
            {
                get { return configType; }
            }

		#endregion

		#region Public Methods

			public void SetAlpha(byte alpha) {
				mAlpha = alpha;
				int i = 0;
				// Because i++ runs once per particle in list order, particle k gets the alpha when
				// k < mNumVisibleCores and 0 otherwise.
				mCoreParticles.ForEach(particle => particle.Alpha = (mNumVisibleCores > i++) ? mAlpha : (byte)0);
			}

			public void SetVisibleParticles(float visiblePercentage) {
				// The fraction is squared before scaling. For example, 0.5 with 200 particles
				// shows 50. Any fraction of 1 or more shows all particles.
				mNumVisibleCores = (int)((visiblePercentage*visiblePercentage) * (mCoreParticles.Count));
				int i = 0;
				mCoreParticles.ForEach(particle => particle.Alpha = (mNumVisibleCores > i++) ? mAlpha : (byte)0);
			}

			/// <summary>
			/// Reapplies the current alpha and visible count without changing either.
			/// </summary>
			public void RefreshVisibleCores() {
                int i = 0;
                mCoreParticles.ForEach(particle => particle.Alpha = (mNumVisibleCores > i++) ? mAlpha : (byte)0);
			}

			public static ConfigStats GetStats(ConfigType configType) {
				return gConfigStats[(int)configType];
			}

		#endregion

		#region Dispose

			~ControllerCore() {
				Dispose(false);
			}

			public void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
			}

            protected virtual void Dispose(bool isDisposing)
            {
                // Both the finalizer and Dispose drop the controller reference. Only explicit
                // disposal touches the particles.
                mController = null;

                // The null check makes a second Dispose skip the particle cleanup, which the
                // finalizer leaves alone.
                if (isDisposing && mCoreParticles != null)
                {
                    mCoreParticles.ForEach(particle => particle.Dispose());
                    mCoreParticles.Clear();
                    mCoreParticles = null;
                }
            }

		#endregion



	}
}
