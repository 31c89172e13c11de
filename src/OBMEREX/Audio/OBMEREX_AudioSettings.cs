/*
 * A ScriptableObject asset that holds a project name, several path strings and the category and
 * cue parameter lists as public serialized fields, with no logic of its own.
 */
using UnityEngine;

namespace OBMEREX.Audio
{
    [System.Serializable]
    public class OBMEREX_AudioSettings : ScriptableObject
    {
        public string projectName;
        public string audioParameterPath;
        public string audioRootPath;
        public string audioDataPath;
        public string audioPrefabPath;
        public string audioControllerPath;
        public OBMEREX_List_AudioCategoryData categoryParameter;
        public OBMEREX_List_AudioQueData queParameter;
    }
}
