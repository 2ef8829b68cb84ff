/*
 * Holds one tutorial hole: corners x1,y1 and x2,y2, tagged for width or height conversion, plus
 * flags; TutorialPage feeds the corners to its mask shader and reads interactableArea.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Tutorial
{
    public class MaskedArea
    {
        [ConvertableWidth2]
        public float x2;

        [ConvertableHeight2]
        public float y2;

        [ConvertableWidth]
        public float x1;

        [ConvertableHeight]
        public float y1;

        public string objectName;
        
        public float scale;
      
        public float speed;
       
        public bool interactableArea;
       
        public bool isAnimArea;

        public string targetType;
    }
}
