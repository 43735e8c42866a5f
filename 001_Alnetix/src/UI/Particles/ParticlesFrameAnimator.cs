/*
 * Animates a particle cloud through a sequence of point-set frames, each read from a typeset file
 * or from an image's pixels and given a tint. Preprocess must run after all frames are added: it
 * pads every frame to the largest point count so any random index is valid in every frame. Each
 * Update then spawns a fixed number of particles through a caller-supplied factory. Each particle
 * sits at a random point index on a Hermite curve from the current frame to the next, with the
 * current frame held during a waiting period after each transition.
 */
using System;
using System.Collections.Generic;
using Alnetix.UI;
using Alnetix.UI.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI.Particles {
    class ParticlesFrameAnimator {

        struct Vertex {
            public Vector2 Position;
            public Color Color;

            public Vertex(Vector2 position, Color color) {
                this.Position = position;
                this.Color = color;
            }
        }

        public delegate Particle2D ParticleCreateHandler(Vector2 position, int frameIndex, int nextFrameIndex, float lerpValue, Color tintColor, Color lerpOrigColor);

        /// <summary>
        /// One vertex list per frame. mColors holds each frame's tint at the same index, so every
        /// add must push to both lists.
        /// </summary>
        List<List<Vertex>> mPositionSet = new List<List<Vertex>>();
        List<Color> mColors = new List<Color>();

        /// <summary>
        /// The largest point count over all frames. Preprocess pads to it, and Update draws random
        /// indices below it.
        /// </summary>
        int mNumPositions;

        Particles2DEngine mParticlesEngine;

        /// <summary>
        /// Transition progress from 0 to 1. The step is 1 / numTransitionFrames, so 20 transition
        /// frames give 0.05 per Update.
        /// </summary>
        float mTransitionTime;
        int mWaitingTime;
        int mSetIndex;
        float mTransitionTimeStep;
        int mNumWaitingTime;
        int mParticlesPerFrame;
        /// <summary>
        /// When set, an extra empty frame with a transparent tint is placed at index 0. Preprocess
        /// fills it with every point at the screen centre, so the cloud starts gathered there.
        /// </summary>
        bool mInsertFirstFrame;
        bool mLooping;
        bool mUseOrigColor;

        bool mIsPlaying = true;

        ParticleCreateHandler mParticleCreator;

        public ParticlesFrameAnimator(Particles2DEngine particlesEngine, int numTransitionFrames, int numWaitingFrames, bool insertFirstFrame, bool looping, bool useOrigColor, int particlesPerFrame, ParticleCreateHandler particleCreator) {
            this.mParticlesEngine = particlesEngine;
            this.mTransitionTimeStep = 1f / numTransitionFrames;
            this.mNumWaitingTime = numWaitingFrames;
            this.mInsertFirstFrame = insertFirstFrame;
            this.mLooping = looping;
            this.mParticleCreator = particleCreator;
            this.mParticlesPerFrame = particlesPerFrame;
            this.mUseOrigColor = useOrigColor;

            if (mInsertFirstFrame) {
                mPositionSet.Add(new List<Vertex>());
                mColors.Add(Color.TransparentWhite);
            }
        }

        public bool IsPlaying {
            get { return this.mIsPlaying; }            
        }

        public void Preprocess() {
            if (mInsertFirstFrame) {

                // The centre frame gets exactly mNumPositions copies here, so the padding loop
                // below leaves it unchanged.
                for (int i = 0; i < mNumPositions; i++) {

                    Vector2 pos = new Vector2(UIEngine.ViewportWidthOverTwoF, UIEngine.ViewportHeightOverTwoF);

                    this.mPositionSet[0].Add(new ParticlesFrameAnimator.Vertex(pos, Color.TransparentWhite));
                }

            }

            //fill the remaining in
            foreach (List<Vertex> vertices in this.mPositionSet) {
                // The original count is captured so padding only copies points the frame really
                // had. A 3-point frame padded to 5 gains two random repeats of those 3.
                int size = vertices.Count;
                while (vertices.Count < this.mNumPositions) {
                    vertices.Add(vertices[RandomHelper.Random(size)]);
                }
            }

        }

        public void AddFrame(string typesetFile, Vector2 offset, float scale, Color color) {
            List<Vector2> typeSet = new List<Vector2>();

            // Parses positions with offset and scale applied. Every vertex is white, so per-point
            // colour only matters for image frames.
            TypeSetParser.Parse(typesetFile, typeSet, offset, scale);

            this.mNumPositions = Math.Max(mNumPositions, typeSet.Count);

            List<Vertex> vertices = new List<Vertex>();
            typeSet.ForEach(delegate(Vector2 pos) {                
                vertices.Add(new Vertex(pos, Color.White));
            });

            this.mPositionSet.Add(vertices);
            this.mColors.Add(color);
        }

        /// <summary>
        /// Adds one vertex per pixel, transparent pixels included, at offset + scale * (x, y),
        /// column by column. A 10 by 8 image yields 80 vertices.
        /// </summary>
        public void AddImageFrame(string typesetFile, Vector2 offset, float scale, Color color) {
            try{

                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap("Content/Typeset/" + typesetFile)) {

                List<Vertex> vertices = new List<Vertex>();

                int w = image.Width;
                int h = image.Height;

                for (int i = 0; i < w; i++) {
                    for (int j = 0; j < h; j++) {

                        System.Drawing.Color pixel = image.GetPixel(i, j);
                        vertices.Add(new Vertex(offset + scale * new Vector2(i, j), new Color(pixel.R, pixel.G, pixel.B, pixel.A)));
                    }
                }

                // Both lists are appended only after the whole image is read, so a failure caught
                // below adds nothing and leaves the frame and colour lists aligned.
                this.mNumPositions = Math.Max(mNumPositions, vertices.Count);

                this.mPositionSet.Add(vertices);
                this.mColors.Add(color);
            }
            }
            catch (Exception e) {
                GenericExceptions.LogException(e);
            }
        }

        public void Update() {


            if (!mIsPlaying) {
                return;
            }

            // The waiting count runs first. Transition time advances only once it reaches zero,
            // and it starts at zero, so the first transition begins on the first Update.
            if (mWaitingTime <= 0) {
                this.mTransitionTime += this.mTransitionTimeStep;

                // On completion the frame index advances and waiting restarts. For 3 frames, the
                // transitions are 0 to 1, 1 to 2 and 2 to 0. A non-looping animator stops when the
                // index wraps to 0, after the transition back into the first frame.
                if (mTransitionTime > 1f) {
                    this.mTransitionTime = 0f;
                    this.mWaitingTime = mNumWaitingTime;
                    this.mSetIndex = (mSetIndex + 1) % mPositionSet.Count;

                    if (mSetIndex == 0 && !mLooping) {
                        this.mIsPlaying = false;
                        return;
                    }
                }
            }
            else {
                this.mWaitingTime--;
            }

            // With no points in any frame, nothing is spawned, though the timeline above still
            // advances.
            if (mNumPositions == 0) {
                return;
            }

            int nextSetIndex = (mSetIndex + 1) % mPositionSet.Count;

            List<Vertex> set1 =this.mPositionSet[this.mSetIndex];
            List<Vertex> set2 = this.mPositionSet[nextSetIndex];

            // The tint moves between the two frames' colours by the transition progress.
            Color tintColor = Color.Lerp(mColors[mSetIndex], mColors[nextSetIndex], mTransitionTime);

            Color origColor = tintColor;

            //draw each particle
            for (int i = 0; i < this.mParticlesPerFrame; i++) {

                // A single index is used in both frames, which relies on Preprocess having padded
                // every frame to mNumPositions.
                int index= RandomHelper.Random(mNumPositions);
                
                Vector2 start;
                //position will be the same until waiting time has passed
                if (mWaitingTime > 0) {
                    start = set1[index].Position;
                }
                else {
                    // Fixed tangents make each particle arc instead of moving straight. The curve
                    // still equals the current frame's point at 0 and the next frame's point at 1.
                    start = Vector2.Hermite(set1[index].Position,
                                                new Vector2(-100, 400),
                                                set2[index].Position,
                                                new Vector2(100, -400),
                                                mTransitionTime);
                }



                // Otherwise origColor stays equal to the tint, so the factory receives the same
                // colour twice.
                if (mUseOrigColor) {
                    origColor = Color.Lerp(set1[index].Color, set2[index].Color, mTransitionTime);
                }

                mParticlesEngine.Add(mParticleCreator(start, this.mSetIndex, nextSetIndex, this.mTransitionTime, tintColor, origColor));
            }
        }
    }
}
