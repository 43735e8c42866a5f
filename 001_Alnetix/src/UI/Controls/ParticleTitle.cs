/*
 * Animates a title built from particle dots whose target positions are read from a typeset file.
 * Every dot starts at one point at the horizontal centre and flies into place along a Hermite
 * curve over 60 updates. On each update, 60 trail particles are spawned at randomly chosen dots,
 * tinted with a colour that drifts slowly through the atom model colours and pulled towards the
 * mouse when it is close. Draw renders the whole particle engine with additive blending.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Alnetix.Graphics;
using Alnetix.Sound;
using Alnetix.UI.Particles;
using Alnetix.UI.Screens;
using Alnetix.World;
using VelraRix;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Inputs;
using AlnetixUtil;

namespace Alnetix.UI.Controls
{
    class ParticleTitle
    {
        Particles2DEngine mParticlesEngine;
        /// <summary>
        /// mPositions, mFromPositions and mToPositions are index-aligned, with one entry per
        /// typeset dot.
        /// </summary>
        List<Vector2> mPositions;
        List<Vector2> mFromPositions;
        List<Vector2> mToPositions;

        Color mTitleColor;
        /// <summary>
        /// Fractional position in the atom colour sequence. The integer part picks a colour and the
        /// fraction blends it towards the next colour.
        /// </summary>
        float mColorIndex;

        #region Complimentary Variables
        /// <summary>
        /// Used both as the fly-in length in updates and as the number of particles spawned per
        /// update.
        /// </summary>
        private const int TRANSITION_TIME = 60;
        private int mTransitionTime;
        #endregion

        public ParticleTitle()
        {
            this.mParticlesEngine = new Particles2DEngine();
            this.mPositions = new List<Vector2>();
            this.mFromPositions = new List<Vector2>();
            this.mToPositions = new List<Vector2>();
            this.mTransitionTime = TRANSITION_TIME;

            // Puts the title's top-left 256 pixels left of and 280 above the screen centre. A
            // scale of 4 makes each typeset unit 4 pixels.
            Vector2 offset = new Vector2(UIEngine.ViewportWidthOverTwoF - 256, UIEngine.ViewportHeightOverTwoF - 280);
            TypeSetParser.Parse("Alnetix_title.dat", this.mToPositions, offset, 4);
            // Every dot starts from this single point: horizontally centred, on the title's top
            // edge.
            Vector2 fromPos = new Vector2(UIEngine.ViewportWidthOverTwoF, offset.Y);
            foreach (Vector2 v in mToPositions)
            {
                this.mFromPositions.Add(fromPos);
                this.mPositions.Add(fromPos);
            }

            this.mColorIndex = RandomHelper.Random(ConfigTypeHelper.NumAtoms);
            this.mTitleColor = ColorMap.GetModelColor((ConfigType)(this.mColorIndex));
        }

        public void Update()
        {
            this.mParticlesEngine.Update();

            if (mTransitionTime > 0)
            {
                mTransitionTime--;
                // blend runs from 59/60 down to exactly 0. Hermite returns the first point at 0,
                // so on the last step every dot lands exactly on its target.
                float blend = (float)mTransitionTime / TRANSITION_TIME;
                for (int i = 0; i < mPositions.Count; i++)
                {
                    // Animate
                    mPositions[i] = Vector2.Hermite(
                                                mToPositions[i], new Vector2(-300, 600),
                                                mFromPositions[i], new Vector2(300, -600),
                                                blend);
                }
            }

            // Advancing by 0.001 takes 1000 updates per colour step. The modulo wraps the index
            // back to the first atom colour.
            this.mColorIndex = (this.mColorIndex + 0.001f) % ConfigTypeHelper.NumAtoms;
            Color lerpOrigColor = ColorMap.GetModelColor((ConfigType)this.mColorIndex);
            Color lerpDestColor = ColorMap.GetModelColor((ConfigType)(((int)this.mColorIndex + 1) % ConfigTypeHelper.NumAtoms));
            // Example: an index of 2.25 gives a colour 25% of the way from atom colour 2 to atom
            // colour 3.
            Color tintColor = Color.Lerp(lerpOrigColor, lerpDestColor, this.mColorIndex - (int)this.mColorIndex);

            Vector2 mousePos = InputController.MousePos;

            // With no dots loaded there is nothing to pick a spawn point from, so the colour keeps
            // cycling but no particles are added.
            if (this.mPositions.Count == 0)
            {
                return;
            }
            for (int i = 0; i < TRANSITION_TIME; i++)
            {
                Vector2 position = this.mPositions[RandomHelper.Random(this.mPositions.Count)];
                float mouseDist = Vector2.Distance(position, mousePos);
                // Within 40 pixels of the mouse, the spawn point is smoothed towards it. At a
                // distance of 10 the amount is 0.75, so the particle appears close to the cursor.
                if (mouseDist < 40)
                {
                    position = Vector2.SmoothStep(position, mousePos, (40 - mouseDist) / 40);
       
                }
                this.mParticlesEngine.Add(
                    new TrailParticle2D(
                        position,
                        new Vector2(RandomHelper.Random(-500, 501) / 5000f, RandomHelper.Random(-500, 501) / 5000f),
                        Color.Lerp(tintColor, Color.White, RandomHelper.Random(1000) / 1000f),
                        RandomHelper.Random(10, 40), RandomHelper.Random(100, 200) / 5000f));
            }
        }
    
        public void Draw()
        {
            // Additive blending makes overlapping trails add up to brighter spots.
            UIEngine.Begin(SpriteBlendMode.Additive);
            this.mParticlesEngine.Draw();
            UIEngine.End();
        }
    }
}
