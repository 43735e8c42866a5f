namespace Alnetix.World.Configurations.Effects
{
    /// <summary>
    /// Marks a configuration that gives its molecule an effect. Each kind of effect is one of the
    /// Has*Effect interfaces built on it; EffectsManager sorts an effect by those.
    /// </summary>
    interface HasEffect
    {
    }
}
