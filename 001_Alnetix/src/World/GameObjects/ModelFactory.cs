/*
 * Loads and holds game models and a physics shape in static fields. Initialize loads one model per
 * atom config type, maps ConfigType.Special to null, builds the bullet cube shape, and loads the
 * gravity-field sphere and the unknown-config model. It sets every mesh part of these models to
 * the shared ModelEffect. Atom models come through AssetLoader from GameEngine.ContentManager,
 * while the other two come from GameWorld.ContentManager. Initialize must run before GetModel or
 * the properties are used, and Uninitialize releases the map and the physics objects.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Alnetix.Graphics;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StillDesign.PhysX;

namespace Alnetix.World.GameObjects
{
    static class ModelFactory
    {
        /// <summary>
        /// Filled only by Initialize and emptied by Uninitialize.
        /// </summary>
        private static Dictionary<ConfigType, Model> gModelMap = new Dictionary<ConfigType,Model>();
        private const string MODEL_DIRECTORY = "Models\\";
        private static ShapeDescription gBulletShapeDesc;
        private static Model gGravFieldModel;
        private static Model gUnknownConfigModel;

        public static void Initialize()
        {
            ConfigTypeHelper.ForEachAtom(delegate(ConfigType configType)
            {
                Model renderModel = AssetLoader.LoadModel(GameEngine.ContentManager, GetModelFilename(configType));
                foreach (var mesh in renderModel.Meshes)
                {
                    foreach (var meshPart in mesh.MeshParts)
                    {
                        // Every part draws with ModelEffect, so callers set its ViewProjection and
                        // EyePosition once before drawing any of these models.
                        meshPart.Effect = Alnetix.Graphics.EffectsFactory.ModelEffect;
                    }
                }
                gModelMap.Add(configType, renderModel);
            });

            // Special has no atom model, so GetModel(ConfigType.Special) returns null. The drawable
            // model for unknown configs is UnknownConfigModel. Calling Initialize twice without
            // Uninitialize throws on the duplicate keys.
            gModelMap.Add(ConfigType.Special, null);

            // Cube model description
            gBulletShapeDesc = ModelFactory.GetTriangleCubeDesc(0.5f);
            // In PhysX this flag makes the shape report contacts without producing a collision
            // response.
            gBulletShapeDesc.Flags = ShapeFlag.DisableResponse;

            // Init gravity field model
            gGravFieldModel = GameWorld.ContentManager.Load<Model>(MODEL_DIRECTORY + "Sphere");
            foreach (var mesh in gGravFieldModel.Meshes)
            {
                foreach (var meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = Alnetix.Graphics.EffectsFactory.ModelEffect;
                }
            }

            // Init unknown cluster config model
            gUnknownConfigModel = GameWorld.ContentManager.Load<Model>(MODEL_DIRECTORY
                + "Unknown");
            foreach (var mesh in gUnknownConfigModel.Meshes)
            {
                foreach (var meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = Alnetix.Graphics.EffectsFactory.ModelEffect;
                }
            }
        }

        /// <summary>
        /// Must follow Initialize, because it dereferences gBulletShapeDesc. The CCD skeleton and
        /// triangle mesh are disposed before the description that references them.
        /// </summary>
        public static void Uninitialize()
        {
            gModelMap.Clear();
            gGravFieldModel = null;
            gUnknownConfigModel = null;
            gBulletShapeDesc.CCDSkeleton.Dispose(); 
            ((TriangleMeshShapeDescription)gBulletShapeDesc).TriangleMesh.Dispose();
            gBulletShapeDesc.Dispose();
            gBulletShapeDesc = null;
        }

        public static ShapeDescription BulletShapeDesc { get { return gBulletShapeDesc; } }
        public static Model GravFieldModel { get { return gGravFieldModel; } }
        public static Model UnknownConfigModel { get { return gUnknownConfigModel; } }

        /// <summary>
        /// size is the half-extent: 0.5 gives a cube spanning -0.5 to 0.5 on each axis. The 36
        /// indices form 12 triangles, two per face. The mesh is cooked into a PhysX triangle mesh,
        /// and a CCD skeleton is built from the same description.
        /// </summary>
        public static ShapeDescription GetTriangleCubeDesc(float size)
        {
            Vector3[] cubeVertices = new Vector3[]
                    {
                        new Vector3(size, -size, -size),
                        new Vector3(size, -size, size),
                        new Vector3(size, size, -size),
                        new Vector3(size, size, size),
                        new Vector3(-size, -size, -size),
                        new Vector3(-size, -size, size),
                        new Vector3(-size, size, -size),
                        new Vector3(-size, size, size),
                    };
            int[] cubeIndices = new int[]
                    {
                        0, 1, 3, 0, 3, 2,
                        3, 7, 6, 3, 6, 2,
                        1, 5, 7, 1, 7, 3,
                        4, 6, 7, 4, 7, 5,
                        1, 0, 4, 5, 1, 4,
                        4, 0, 2, 4, 2, 6,
                    };
            TriangleMeshDescription sourceMesh = new TriangleMeshDescription();
            sourceMesh.AllocateVertices<Vector3>(cubeVertices.Length);
            sourceMesh.AllocateTriangles<int>(cubeIndices.Length / 3);

            sourceMesh.VerticesStream.SetData(cubeVertices);
            sourceMesh.TriangleStream.SetData(cubeIndices);
            
            sourceMesh.VertexCount = cubeVertices.Length;
            sourceMesh.TriangleCount = cubeIndices.Length / 3;
            sourceMesh.Flags |= MeshFlag.FlipNormals;
            CCDSkeleton ccd = GameWorld.PhysicsEngine.Core.CreateCCDSkeleton(sourceMesh);

            MemoryStream output = new MemoryStream();
       
            Cooking.InitializeCooking();
            Cooking.CookTriangleMesh(sourceMesh, output);
            Cooking.CloseCooking();

            // Rewinds the cooked data so CreateTriangleMesh reads it from the start.
            output.Position = 0;

            TriangleMesh triangleMesh = GameWorld.PhysicsEngine.Core.CreateTriangleMesh(output);
            output.Close();
               
            var triShape = new TriangleMeshShapeDescription() { TriangleMesh = triangleMesh, CCDSkeleton = ccd };
            triShape.Flags = ShapeFlag.DynamicDynamicCCD;
            return triShape;
        }

        /// <summary>
        /// Returns null for ConfigType.Special. The Dictionary indexer throws KeyNotFoundException
        /// for any type not added in Initialize.
        /// </summary>
        public static Model GetModel(ConfigType configType)
        {
            return gModelMap[configType];
        }

        public static string GetModelFilename(ConfigType configType)
        {
            // The enum value's name is appended to the models folder.
            return MODEL_DIRECTORY + configType;
        }
    }
}
