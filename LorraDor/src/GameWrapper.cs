/*
 * Android game wrapper that fixes portrait orientation and builds the dependency injector with a
 * CustomTinject extension attached.
 */
using Android.App;
using SyveRa;

namespace LorraDor
{
    public class GameWrapper : XnaGameWrapper
    {
        public GameWrapper()
        {
        }

        public override bool IsLandscape()
        {
            return false;
        }

        protected override Tinject CreateTinject()
        {
            Tinject injector = new Tinject();
            CustomTinject injections = new CustomTinject();
            injector.AddExtension(injections);

            return injector;
        }
		
		protected override void SetupCompositionRoot()
		{
		    base.SetupCompositionRoot();
		}
	}
}
