/*
 * Plays a 300-tick cutscene around the player and then strikes nearby AIs. The constructor hides
 * the player's core, swaps in a copy of the world camera and spawns 1000 particles at the player.
 * Update is called once per tick and returns true on its 300th call. Uninitialize then restores
 * the camera and the core's alpha, removes the particles, and damages every living non-player AI
 * within 500 units.
 */
namespace Alnetix.World
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Alnetix.World.Controllers.AI;
    using Alnetix.World.GameObjects;
    using Alnetix.World.Particles;

    internal class OmegaScene
    {
        private Camera mWorldCamera = null;

        /// <summary>
        /// Alpha of the first core particle, saved when the scene starts. SetAlpha restores it to
        /// the whole core at the end.
        /// </summary>
        private byte mPlayerAlpha = 0;

        /// <summary>
        /// Tick counter that drives the timeline in Update.
        /// </summary>
        private int mSceneTimer = 0;

        private Quaternion mRotation = Quaternion.Identity;

        private List<OmegaParticle> mOmegaParticles = new List<OmegaParticle>(300);

        /// <summary>
        /// Initialize an Omega scene, spawning particles, etc.
        /// </summary>
        public OmegaScene()
        {
            mWorldCamera = GameWorld.Camera;
            ControllerObject player = GameWorld.Player.PlayerObject;
            ControllerCore playerCore = player.ParticlesManager.ControllerCore;

            // Only the first core particle's alpha is saved, but SetAlpha later applies it to the
            // whole core.
            mPlayerAlpha = playerCore.CoreParticles[0].Alpha;
            playerCore.SetAlpha(0);

            mRotation = Quaternion.CreateFromAxisAngle(player.UpDirection, .1f);

                // The scene rotates and zooms a copy of the camera. The saved world camera keeps
                // its orientation and zoom, which Update eases back toward and Uninitialize
                // reinstates.
                GameWorld.Camera = new Camera()
                    {
                        FocusObject = mWorldCamera.FocusObject,
                        Offset = mWorldCamera.Offset,
                        Orientation = mWorldCamera.Orientation,
                        ProjectionTransform = mWorldCamera.ProjectionTransform,
                        ShiftTargetDown = mWorldCamera.ShiftTargetDown,
                        Target = mWorldCamera.Target,
                        ZoomScale = mWorldCamera.ZoomScale
                    };
            GameWorld.Camera.Update();

            ParticlesEngine particlesEngine = GameWorld.ParticlesEngine;

            for (int i = 0; i < 1000; i++)
            {
                // Each particle starts at the player with a random vector of magnitude up to 500.
                // Its colour is the player's diffuse colour lerped part of the way toward white,
                // by RandomHelper.Random(100) / 200.
                OmegaParticle particle = new OmegaParticle(
                    player.Position,
                    RandomHelper.RandomVector3(500),
                    Color.Lerp(player.DiffuseColor, Color.White, RandomHelper.Random(100) / 200f),
                    RandomHelper.RandomFloat(.001f, .01f));

                particlesEngine.Add(particle);
                mOmegaParticles.Add(particle);
            }
        }

        public void Uninitialize()
        {
            // The original camera object is put back in place of the scene's copy.
            GameWorld.Camera = mWorldCamera;

            ControllerObject player = GameWorld.Player.PlayerObject;
            player.ParticlesManager.ControllerCore.SetAlpha(mPlayerAlpha);

            // Destroy the Omega particle effect
            foreach (OmegaParticle particle in mOmegaParticles)
            {
                particle.NeedRemoval = true;
            }

            // Destroy all AIs within range
            foreach (AI ai in GameWorld.AIManager.AIList)
            {
                ControllerObject t = ai.Molecule;
                // The squared distance is compared with 500 squared, which is 250000. AIs already
                // marked for removal and the player are skipped.
                if (!t.NeedRemoval && !t.IsPlayer && t.DistanceSquaredTo(player) < 500f * 500f)
                {
                    player.Damage(t, 5000f);

                    // Spawns a random count of explosion particles, set by RandomHelper.Random(2,
                    // 10), each placed within 2 units of the AI.
                    for (int j = RandomHelper.Random(2, 10), i = 0; i < j; i++)
                    {
                        GameWorld.ParticlesEngine.AddExplosionParticle(
                            t.Position + RandomHelper.RandomVector3(2),
                            RandomHelper.Random(10, 30));
                    }
                }
            }
        }

        public bool Update()
        {
            Camera camera = GameWorld.Camera;
            // Ticks 0 to 29 leave the camera alone while particles move. Tick 30 stops all
            // particles. Ticks 30 to 269 turn the camera one full circle about the world camera's
            // up axis and add 0.01 zoom per tick. Tick 270 sends the particles back at negative
            // speed. Ticks 271 to 299 ease the camera back.
            if (mSceneTimer < 270)
            {
                if (mSceneTimer >= 30)
                {
                    if (mSceneTimer == 30)
                    {
                        foreach (OmegaParticle particle in mOmegaParticles)
                        {
                            particle.Speed = 0;
                        }
                    }

                    {
                        // Progress runs from 0 to 2π over 240 ticks. At tick 150 it is 2π × 120 /
                        // 240 = π, a half turn. The angle is applied to the original orientation
                        // each tick, not added on.
                        float progress = MathHelper.TwoPi * (mSceneTimer - 30) / 240f;
                        camera.Orientation = Quaternion.Concatenate(
                            mWorldCamera.Orientation,
                            Quaternion.CreateFromAxisAngle(
                                mWorldCamera.UpDirection,
                                progress));
                        camera.ZoomScale += .01f;
                    }
                }
            }
            else if (mSceneTimer == 270)
            {
                foreach (OmegaParticle particle in mOmegaParticles)
                {
                    particle.Speed = -RandomHelper.RandomFloat(.01f, .02f);
                }
            }
            else
            {
                // Each tick closes 17% of the remaining gap in orientation and zoom toward the
                // saved camera.
                camera.Orientation = Quaternion.Lerp(
                    camera.Orientation, mWorldCamera.Orientation, .17f);
                camera.ZoomScale = MathHelper.Lerp(
                    camera.ZoomScale, mWorldCamera.ZoomScale, .17f);
            }

            camera.Update();

            GameWorld.ParticlesEngine.Update();

            // The counter is incremented before the check, so the call made at tick 299 returns
            // true.
            if (++mSceneTimer >= 300)
                return true;
            else
                return false;
        }
    }
}
