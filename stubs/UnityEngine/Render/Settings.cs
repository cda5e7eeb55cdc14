// Stand-in for Unity's UnityEngine.RenderSettings and QualitySettings (engine code, not available here): values kept as state.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static float fogStartDistance { get; set; } = 0f;

        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class QualitySettings
    {
        private static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int level = levelNames.Length - 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// applyExpensiveChanges is ignored; Unity uses it to decide whether costly changes such as
        /// anti-aliasing apply at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0)
            {
                index = 0;
            }
            if (index >= levelNames.Length)
            {
                index = levelNames.Length - 1;
            }
            level = index;
        }
    }
}
