// The game's logic and map types come with the level; SingleGuideWindow already names their namespaces.
namespace dracula.logic
{
}

namespace dracula.map
{
}
