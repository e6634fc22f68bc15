/*
 * Records which build is running. Save writes the fields as JSON into a text file under
 * Assets/Resources. Load finds that file again as the build.artifact resource and parses it
 * through Load(string). Missing keys and values of the wrong type fall back to defaults, and a
 * missing resource gives an artifact with default values. JSON that yields no project gives null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HHTools.MiniJSON;
using UnityEngine;

namespace HHTools
{

    [Serializable]
    public sealed class BuildArtifact
    {
        /// <summary>
        /// The file name without its .txt extension must equal BUILD_RESOURCE_PATH, because
        /// Resources.Load takes a path inside a Resources folder, without an extension.
        /// </summary>
        const string BUILD_FULL_PATH = "Assets/Resources/build.artifact.txt";
        const string BUILD_RESOURCE_PATH = "build.artifact";
        public string project;
        public string version = "<unknown>";
        public string branch = "<unknown>";
        public string timestamp;

        public override string ToString()
        {
            return string.Format(
                "BuildArtifact [project={0}, version={1}, branch={2}, timestamp={3}]",
                project,
                version,
                branch,
                timestamp);
        }

        public void Save()
        {
            try
            {
                using (var writer = new StreamWriter(BUILD_FULL_PATH))
                {
                    var json = Json.Serialize(this);
                    writer.WriteLine(json);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Could not save build artifact {BUILD_FULL_PATH}");
                Debug.LogError(e);
            }
        }

        public static BuildArtifact Load()
        {
            var asset = Resources.Load(BUILD_RESOURCE_PATH) as TextAsset;
            if (asset != null)
            {
                return Load(asset.text);
            }
            // A missing resource is logged only in player builds, and both cases return an
            // artifact with default values.
            if (!Application.isEditor)
            {
                Debug.LogErrorFormat( "Unable to load build artifact [{0}]", BUILD_RESOURCE_PATH);
            }
            return new BuildArtifact();
        }

        public static BuildArtifact Load(string json)
        {
            var artifact = new BuildArtifact();
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    var data = Json.Deserialize(json) as Dictionary<string, object>;
                    artifact.project = TryGet(data, "project", string.Empty);
                    artifact.timestamp = TryGet(data, "timestamp", string.Empty);
                    artifact.version = TryGet(data, "version", "<unknown>");
                    artifact.branch = TryGet(data, "branch", "<unknown>");
                    // Callers must handle null here. Any JSON without a project ends here,
                    // including a non-object such as an array: data is then null, so every TryGet
                    // falls back to its default.
                    if (string.IsNullOrEmpty(artifact.project))
                    {
                        Debug.LogErrorFormat("Build artifact [{0}] is null", BUILD_RESOURCE_PATH);
                        return null;
                    }
                }
                catch (Exception e)
                {
                    // After a parse failure the artifact still holds its defaults and is returned.
                    Debug.LogErrorFormat("Could not parse build artifact [{0}]", BUILD_RESOURCE_PATH);
                    Debug.LogError(e);
                }
            }
            else if (!Application.isEditor)
            {
                Debug.LogErrorFormat("Unable to load build artifact [{0}]", BUILD_RESOURCE_PATH);
            }
            return artifact;
        }

        static T TryGet<T>(IDictionary<string, object> data, string key, T defaultValue)
        {
            try
            {
                // A missing key, a null dictionary or a value of another type all throw here and
                // yield defaultValue.
                return (T)data[key];
            }
            catch
            {
                return defaultValue;
            }
        }

    }

}
