/*
 * Fabric type that produces GodBoxMessageWindow objects through BaseObjectFabric, passing the
 * fixed arguments false and true.
 */
namespace GameConfig
{
    public class GodBoxMessageWindowFabric : ni.game.based.BaseObjectFabric<global::App.Popups.GodBoxMessageWindow>
    {
        public GodBoxMessageWindowFabric() : base(false, true)
        {
        }
    }
}
