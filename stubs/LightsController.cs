// Stand-in for DRALAREN.WinPREP.LightsController, the driver of the instrument's status lights (a
// device): it only keeps the state it is set to.
namespace DRALAREN.WinPREP.LightsController
{
	public enum ResetType { LightsControllerOnly }

	public enum StatusSetting { Ready }

	public class LightCommands
	{
		private static readonly LightCommands s_instance = new LightCommands();

		public static LightCommands Instance
		{
			get { return s_instance; }
		}

		public bool StatusLightsInitialized { get; private set; }
		public bool DimBlinking { get; private set; }
		public StatusSetting StatusColor { get; private set; }
		public int StatusIntensity { get; private set; }

		public void Reset(ResetType resetType)
		{
			StatusLightsInitialized = false;
			DimBlinking = false;
		}

		public void InitializeStatusLights()
		{
			StatusLightsInitialized = true;
			DimBlinking = true;
			StatusIntensity = 100;
		}

		public void SetStatusColor(StatusSetting setting)
		{
			StatusColor = setting;
		}

		public void SetStatusIntensity(int intensity)
		{
			StatusIntensity = intensity;
		}

		public void CancelDimBlink()
		{
			DimBlinking = false;
		}

		public void ResumeDimBlink()
		{
			DimBlinking = true;
		}
	}
}
