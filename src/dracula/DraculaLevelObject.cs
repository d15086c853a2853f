/*
 * Builds the level structure for the editor by passing null and ignoring the requested grid size.
 */
using ni.game.based;

namespace dracula
{
    public class DraculaLevelObject : LevelObject
    {
        public override void prepareForEditor(int xSize, int ySize)
        {
            prepareStructure(null);
        }
    }
}
