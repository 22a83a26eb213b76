using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// Types of lightning camera mode that can be used for autodetecting orthographic or perspective mode
    /// </summary>
    public enum CameraMode
    {
        /// <summary>
        /// Automatically detect
        /// </summary>
        Auto,

        /// <summary>
        /// The camera is in perspective mode
        /// </summary>
        Perspective,

        /// <summary>
        /// The camera is in orthographic mode and is using x and y for camera space
        /// </summary>
        OrthographicXY,

        /// <summary>
        /// The camera is in orthographic mode and is using x and z for camera space
        /// </summary>
        OrthographicXZ,

        /// <summary>
        /// Unknown camera mode, used for detection
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Custom transform states
    /// </summary>
    public enum LightningCustomTransformState
    {
        /// <summary>
        /// Begin transform
        /// </summary>
        Started,

        /// <summary>
        /// In an update frame
        /// </summary>
        Executing,

        /// <summary>
        /// End transform
        /// </summary>
        Ended
    }

    /// <summary>
    /// Whether lightning bolt quality should be changed by the script or directly by the user
    /// </summary>
    public enum LightningBoltQualitySetting
    {
        /// <summary>
        /// The lightning script will determine the quality of bolts created. This is the default.
        /// </summary>
        UseScript,

        /// <summary>
        /// The Unity quality setting above Medium will be mapped to lightning bolt quality and overrides the script settings.
        /// </summary>
        LimitToQualitySetting
    }
}
