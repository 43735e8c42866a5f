/*
 * Tracks which atom type's dimension is active, the per-type energy budgets and the colored faces
 * of the surrounding skybox. A static table pairs each atom type with its model color;
 * LoadDimension picks an entry, paints the skybox faces with the other types' colors in random
 * order, blacking out exhausted ones, and passes them to the Skybox. ShiftDimension projects the
 * mouse into skybox space, maps it to a face through GetColor, looks that face's color up in the
 * table and, if the type still has energy, loads it and starts a timed shift. Update runs the
 * shift down and commits the new primary type when it ends.
 */
namespace Alnetix.World
{
    using AlnetixUtil;
    using Alnetix.Graphics;
    using Alnetix.Persistence;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class Dimension
    {
        /// <summary>
        /// Immutable pair of a model color and its atom type; an entry's index in DIMENSION_DATA
        /// equals the type's integer value.
        /// </summary>
        private struct DimensionData
        {
            private Color mColor;
            private ConfigType mConfigType;

            public DimensionData(Color color, ConfigType configType)
            {
                this.mColor = color;
                this.mConfigType = configType;
            }

            public Color Color
            {
                get
                {
                    return this.mColor;
                }
            }

            public ConfigType ConfigType
            {
                get
                {
                    return this.mConfigType;
                }
            }
        }

        /// <summary>
        /// Face values index mFacesColor in GetColor.
        /// </summary>
        private enum DimensionFace
        {
            POSITIVE_X = 0,
            NEGATIVE_X = 1,
            POSITIVE_Y = 2,
            NEGATIVE_Y = 3,
            POSITIVE_Z = 4,
            NEGATIVE_Z = 5
        }

        private static readonly DimensionData[] DIMENSION_DATA;
        private ConfigType mNewPrimaryType;
        private Color mCurrColor;
        private Skybox mSkybox;
        /// <summary>
        /// One slot fewer than there are atom types, because the current dimension's own color
        /// never appears on a face.
        /// </summary>
        private Color[] mFacesColor = new Color[DIMENSION_DATA.Length - 1];
        /// <summary>
        /// Special means no dimension loaded yet; LoadDimension then adopts the new type at once
        /// instead of waiting for a shift to finish.
        /// </summary>
        private ConfigType mPrimaryType = ConfigType.Special;
        private int mShiftingTimer;
        private bool mIsShiftingDimension;
        private AtomCollection mRemainingEnergy;
        private AtomCollection mConsumedEnergy;
        private int mMaxRemainingEnergy;

        public Dimension(DifficultyLevel difficultyLevel, SavedGame savedGame)
        {
            this.mSkybox = new Skybox();
            this.mRemainingEnergy = new AtomCollection();
            this.mConsumedEnergy = new AtomCollection();

            // The per-type budget scales with the difficulty's integer value; for example, a value
            // of 2 gives 400.
            this.mMaxRemainingEnergy = 200 * (int)difficultyLevel;

            if (savedGame != null)
            {
                // Restoring a save derives remaining from consumed: with a maximum of 400 and 150
                // consumed, 250 remain.
                ConfigTypeHelper.ForEachAtom(configType=>
                {
                    mConsumedEnergy[configType] = savedGame.EnergiesConsumed[(int)configType];
                    mRemainingEnergy[configType] = mMaxRemainingEnergy - mConsumedEnergy[configType];
                });
            }
            else
            {
                ConfigTypeHelper.ForEachAtom(configType=>
                {
                    mRemainingEnergy[configType] = this.mMaxRemainingEnergy;
                    mConsumedEnergy[configType] = 0;
                });
            }
        }

        /// <summary>
        /// Runs before any instance is created, so the field initializer that sizes mFacesColor
        /// from DIMENSION_DATA.Length sees the filled table.
        /// </summary>
        static Dimension()
        {
            DIMENSION_DATA = new DimensionData[ConfigTypeHelper.NumAtoms];

            ConfigTypeHelper.ForEachAtom(configType=>
            {
                DIMENSION_DATA[(int)configType] = new DimensionData(ColorMap.GetModelColor(configType), configType);
            });
        }

        public Color DimensionColor
        {
            get
            {
                return this.mCurrColor;
            }
        }

        public Skybox Skybox
        {
            get
            {
                return this.mSkybox;
            }
        }

        public ConfigType PrimaryType
        {
            get
            {
                return this.mPrimaryType;
            }
        }

        public ConfigType NewPrimaryType
        {
            get
            {
                return this.mNewPrimaryType;
            }
        }

        public int DimensionCount
        {
            get
            {
                return this.mFacesColor.Length;
            }
        }

        public bool IsShiftingDimension
        {
            get
            {
                return this.mIsShiftingDimension;
            }
        }

        public int RemainingEnergy
        {
            get
            {
                return this.mRemainingEnergy[mPrimaryType];
            }
            set
            {
                this.mRemainingEnergy[mPrimaryType] = value; 
                // Turns easter egg 2 on the first time the primary type's remaining energy is set
                // to exactly 0; the check keeps it from being set again.
                if(!VelraRix.Configs.StartupConfig.CurrentConfig.GetEasterEggEnabled(2) && value == 0)
                    VelraRix.Configs.StartupConfig.CurrentConfig.SetEasterEggEnabled(2, true);
            }
        }

        public int NewRemainingEnergy
        {
            get
            {
                return this.mRemainingEnergy[mNewPrimaryType];
            }
            set
            {
                this.mRemainingEnergy[mNewPrimaryType] = value;
            }
        }

        public int ConsumedEnergy
        {
            get
            {
                return GetConsumedEnergy(this.mPrimaryType);
            }
            set
            {
                // Pushes the new ratio to the dimension core; when the primary type reaches
                // exactly the maximum, every type is checked, any one below it returns early, and
                // otherwise the game ends and the unlock is saved.
                mConsumedEnergy[mPrimaryType] = value;
                GameWorld.DimensionCore.SetEnergyRatio(this.EnergyRatio);
                if (mConsumedEnergy[mPrimaryType] == MaxRemainingEnergy)
                {
                    foreach (int atom in mConsumedEnergy.Atoms)
                        if (atom < MaxRemainingEnergy)
                            return;
                    GameWorld.Player.IsEndGame = true;
                    VelraRix.Configs.StartupConfig.CurrentConfig.ImpossibleModeUnlocked = true;
                    VelraRix.Configs.StartupConfig.CurrentConfig.Save();
                }
            }
        }

        public int NewConsumedEnergy
        {
            get
            {
                return this.mConsumedEnergy[mNewPrimaryType];
            }
            set
            {
                this.mConsumedEnergy[mNewPrimaryType] = value;
            }
        }

        public int MaxRemainingEnergy
        {
            get
            {
                return this.mMaxRemainingEnergy;
            }
        }

        public float EnergyRatio
        {
            get
            {
                // Uses the raw consumed count, not the clamped GetConsumedEnergy value, so it can
                // exceed 1.
                return this.mConsumedEnergy[this.mPrimaryType] / (float)this.mMaxRemainingEnergy;
            }
        }

        public float NewEnergyRatio
        {
            get
            {
                return this.mConsumedEnergy[this.mNewPrimaryType] / (float)this.mMaxRemainingEnergy;
            }
        }

        public void LoadDimension(int dimensionIndex)
        {
            // dimensionIndex is the atom type's integer value; only the new type is set here, and
            // the primary type changes when Update finishes the shift, except on the first load.
            this.mCurrColor = DIMENSION_DATA[dimensionIndex].Color;
            this.mNewPrimaryType = DIMENSION_DATA[dimensionIndex].ConfigType;

            if (this.mPrimaryType == ConfigType.Special)
            {
                this.mPrimaryType = this.mNewPrimaryType;
            }

            // Drawing from a copy without the current entry, removing each pick, gives every other
            // type exactly one face in random order.
            var temp = new List<DimensionData>(DIMENSION_DATA);
            temp.RemoveAt(dimensionIndex);

            for (int i = 0; i < this.mFacesColor.Length; ++i)
            {
                int tempIndex = RandomHelper.Random(temp.Count);
                DimensionData dimensionInfo = temp[tempIndex];
                Color color = dimensionInfo.Color;
                
                // Exhausted types show black; unless a table color is black, GetColor then returns
                // -1 for that face and ShiftDimension ignores it.
                if (GetConsumedEnergy( dimensionInfo.ConfigType) >= this.MaxRemainingEnergy)
                    color = Color.Black;

                this.mFacesColor[i] = color;
                temp.RemoveAt(tempIndex);
            }

            this.mSkybox.LoadLevel(this.mFacesColor);

            // Reassigning runs the ConsumedEnergy setter to refresh the core's ratio and the
            // end-game check; it is skipped until a player exists.
            if (GameWorld.Player != null)
                ConsumedEnergy = ConsumedEnergy;
        }

        /// <summary>
        /// Ignored while a shift is running, when the face color matches no table entry, or when
        /// the target type's energy is used up; otherwise it starts a 100-update shift.
        /// </summary>
        private void ShiftDimension(Vector3 direction)
        {
            if (this.IsShiftingDimension)
                return;

            int color = GetColor(direction);

            if (color < 0)
                return;

            if (GetConsumedEnergy(DIMENSION_DATA[color].ConfigType) >= this.MaxRemainingEnergy)
                return;

            this.LoadDimension(color);

            this.mIsShiftingDimension = true;
            this.mShiftingTimer = 100;

            GameWorld.BeginShiftDimension();
        }

        public void ShiftDimension()
        {
            // Combining the skybox orientation with the camera view expresses the mouse direction
            // in the skybox's own frame, so it lines up with the painted faces.
            Vector3 mouseDirection = GameWorld.MouseSelector.ProjectMouse(Matrix.CreateFromQuaternion(this.mSkybox.Orientation) * GameWorld.Camera.ViewTransform);
            this.ShiftDimension(mouseDirection);
        }

        public int GetColor(Vector3 dir)
        {
            // Picks the face of the dominant axis; ties fall to Y over X and Z over the other; for
            // example, (0.2, -0.9, 0.3) selects NEGATIVE_Y.
            DimensionFace dirFace;
            dir.Normalize();
            if (Math.Abs(dir.X) > Math.Abs(dir.Y))
            {
                if (Math.Abs(dir.X) > Math.Abs(dir.Z))
                    dirFace = dir.X > 0.0f ? DimensionFace.POSITIVE_X : DimensionFace.NEGATIVE_X;
                else
                    dirFace = dir.Z > 0.0f ? DimensionFace.POSITIVE_Z : DimensionFace.NEGATIVE_Z;
            }
            else
            {
                if (Math.Abs(dir.Y) > Math.Abs(dir.Z))
                    dirFace = dir.Y > 0.0f ? DimensionFace.POSITIVE_Y : DimensionFace.NEGATIVE_Y;
                else
                    dirFace = dir.Z > 0.0f ? DimensionFace.POSITIVE_Z : DimensionFace.NEGATIVE_Z;
            }
            

            // Matches by color, so the result is the table index of that face's type, or -1 when
            // no entry has that color.
            return Array.FindIndex(DIMENSION_DATA, dimensionInfo => { return dimensionInfo.Color == mFacesColor[(int)dirFace]; });
        }

        public int GetRemainingEnergy(ConfigType configType)
        {
            return this.mRemainingEnergy[configType];
        }

        public int GetConsumedEnergy(ConfigType configType)
        {
            // Clamped so energy consumed past the maximum still reads as the maximum.
            return Math.Min(this.mConsumedEnergy[configType], this.MaxRemainingEnergy);
        }

        public float GetEnergyGeneratedRatio(ConfigType configType)
        {
            // Share of the budget already drawn out: with a maximum of 400 and 100 remaining, this
            // gives 0.75.
            return (this.mMaxRemainingEnergy - this.mRemainingEnergy[configType]) / (float)mMaxRemainingEnergy;
        }

        public void SetRemainingEnergy(ConfigType configType, int energy)
        {
            this.mRemainingEnergy[configType] = energy;
        }

        public void AddRemainingEnergy(ConfigType configType, int energy)
        {
            // No clamping, so remaining can exceed the maximum or go negative.
            this.mRemainingEnergy[configType] += energy; 
        }

        public void Update()
        {
            if (this.mIsShiftingDimension)
            {
                // For 100 updates the specular color moves 5% of the way toward the new color; at
                // the end it snaps exactly, and the primary type is committed only after
                // EndShiftDimension, so that call still sees the old type.
                if (this.mShiftingTimer > 0)
                {
                    --this.mShiftingTimer;
                    EffectsFactory.ModelEffect.SpecularColor = Vector3.Lerp(EffectsFactory.ModelEffect.SpecularColor, DimensionColor.ToVector3(), 0.05f);
                }
                else
                {
                    EffectsFactory.ModelEffect.SpecularColor = DimensionColor.ToVector3();
                    this.mIsShiftingDimension = false;
                    GameWorld.EndShiftDimension();
                    this.mPrimaryType = mNewPrimaryType;
                }
            }

            // The skybox updates every frame, whether or not a shift is running.
            this.mSkybox.Update();
        }

        public void Draw()
        {
            this.mSkybox.Draw();
        }
    }
}
