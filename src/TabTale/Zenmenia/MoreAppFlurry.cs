/*
 * Click handler that counts a More_Apps click with CCFlurry under "Map" or "Cover" according to
 * the current scene. Clicks in any other scene record nothing.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class MoreAppFlurry : GameView
    {
        [Inject]
        public GameData gameData { get; set; }

        public void OnClick()
        {
            if (gameData.CurSceneID == GameSceneID.Map)
            {
                CCFlurry.Count("Map", new object[] { "Clicks", "More_Apps" });
            }
            else if (gameData.CurSceneID == GameSceneID.CoverPage)
            {
                CCFlurry.Count("Cover", new object[] { "Clicks", "More_Apps" });
            }


        }
    }
}
