/*
 * Wraps an XNA Model with its effect textures, position, scale and rotations, and keeps a world
 * matrix built from them. Update recomputes that matrix, and LoadEffects puts one custom effect on
 * every mesh part.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
namespace AroundTheWorld
{
    public class ModelObject
    {
        public Model Model { get; set; }
        public Effect Effect { get; set; }
        public Texture2D Texture { get; set; }
        public Texture2D Normal { get; set; }
        public Texture2D Refract { get; set; }
        public Texture2D Noise { get; set; }
        public Matrix WorldMatrix { get; set; }
        /// <summary>
        /// The absolute bone transforms are copied once in the constructor; Update does not refresh
        /// them.
        /// </summary>
        public Matrix[] Transforms { get; set; }
        public Vector3 Position;
        public Vector3 PositionModifier;
        public bool BasicEffectEnabled { get; set; }
        public float Scale { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float RotationZ { get; set; }
        public ModelObject(Model model)
        {
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            Model = model;
            // Scale applies first, then rotation about Z, Y and X, then translation, because XNA
            // multiplies row vectors left to right.
            WorldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateRotationZ(RotationZ) * Matrix.CreateRotationY(RotationY) * Matrix.CreateRotationX(RotationX) * Matrix.CreateTranslation(Position);
            Transforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(Transforms);

        }          
        public void Update()
        {
            WorldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateRotationZ(RotationZ) * Matrix.CreateRotationY(RotationY) * Matrix.CreateRotationX(RotationX) * Matrix.CreateTranslation(Position);
        }
        public void Update(Vector3 vec3)
        {
            Position = vec3;
            WorldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateRotationZ(RotationZ) * Matrix.CreateRotationY(RotationY) * Matrix.CreateRotationX(RotationX) * Matrix.CreateTranslation(Position);
        }
        public void LoadEffects()
        {
            // Leaves the model's own effects in place when no custom effect is set or when
            // BasicEffectEnabled is true.
            if (Effect == null || BasicEffectEnabled)
                return;

            foreach (var mesh in Model.Meshes)
                foreach (var part in mesh.MeshParts)
                    part.Effect = Effect;
        }
    }
}
