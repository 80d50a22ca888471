using System;

namespace LorleVo
{
	public static class ImageConstants
	{
		/// <summary>
		/// Has no initializer, so it is null until AssemblyName first runs. The icon fields that
		/// follow are initialized after it in text order, and the first of them fills it.
		/// </summary>
		private static string _assemblyName;

		private static string AssemblyName
		{
			get
			{
				// The full name contains spaces, for example between its comma-separated parts.
				// EscapeUriString turns those spaces into %20 so the name can sit in the query
				// string.
				if (_assemblyName == null)
					_assemblyName = Uri.EscapeUriString(typeof(Components.FilledIconButtonComponent).Assembly.FullName);
				return _assemblyName;
			}
		}

		public static readonly string IconArrowDown = "resource://" + "LorleVo.Images.arrow_drop_down.svg" + "?assembly=" + AssemblyName;

		public static readonly string IconLove = "resource://" + "LorleVo.Images.love.svg" + "?assembly=" + AssemblyName;

		public static readonly string IconEye = "resource://" + "LorleVo.Images.eye.svg" + "?assembly=" + AssemblyName;

		public static readonly string IconMoreVertical = "resource://" + "LorleVo.Images.more_vert.svg" + "?assembly=" + AssemblyName;
		public static readonly string IconTick = "resource://" + "LorleVo.Images.tick.svg" + "?assembly=" + AssemblyName;

		public static readonly string CalendarIcon = "resource://" + "LorleVo.Images.calendar_icon.svg" + "?assembly=" + AssemblyName;

		public static readonly string TimerIcon = "resource://" + "LorleVo.Images.time_icon.svg" + "?assembly=" + AssemblyName;

        public static readonly string IOSClearImageSource = "resource://" + "LorleVo.Images.ioscancel.svg" + "?assembly=" + AssemblyName;

        public static readonly string AndroidClearImageSource = "resource://" + "LorleVo.Images.androidcancel.svg" + "?assembly=" + AssemblyName;

        public static readonly string CaretDown = "resource://" + "LorleVo.Images.caret_down.svg" + "?assembly=" + AssemblyName;

        public static readonly string CaretUp = "resource://" + "LorleVo.Images.caret_up.svg" + "?assembly=" + AssemblyName;

        public static readonly string IconDone = "resource://" + "LorleVo.Images.done.svg" + "?assembly=" + AssemblyName;

        public static readonly string Arrow_Back = "resource://" + "LorleVo.Images.arrow_back.svg" + "?assembly=" + AssemblyName;

        public static readonly string Arrow_Back_iOS = "resource://" + "LorleVo.Images.arrow_back_ios.svg" + "?assembly=" + AssemblyName;

        public static readonly string ExpandMore = "resource://" + "LorleVo.Images.expand_more.svg" + "?assembly=" + AssemblyName;

        public static readonly string ExpandLess = "resource://" + "LorleVo.Images.expand_less.svg" + "?assembly=" + AssemblyName;

        public static readonly string MinusIcon = "resource://" + "LorleVo.Images.remove_circle.svg" + "?assembly=" + AssemblyName;

        public static readonly string PlusIcon = "resource://" + "LorleVo.Images.add_circle.svg" + "?assembly=" + AssemblyName;

        public static readonly string ClockIcon = "resource://" + "LorleVo.Images.clock.svg" + "?assembly=" + AssemblyName;

        public static readonly string Arrow_right = "resource://" + "LorleVo.Images.Arrow_right.svg" + "?assembly=" + AssemblyName;

        public static readonly string SearchIcon = "resource://" + "LorleVo.Images.search.svg" + "?assembly=" + AssemblyName;

        public static readonly string ScannerIcon = "resource://" + "LorleVo.Images.scaner.svg" + "?assembly=" + AssemblyName;

        public static readonly string CloseIcon = "resource://" + "LorleVo.Images.close.svg" + "?assembly=" + AssemblyName;
        
    }
    /// <summary>
    /// CreateLorleVo always returns this type, so IsSupported is true unless construction throws.
    /// </summary>
    public class LorleVoImplementation : ILorleVo
	{
		#region ILorleVo implementation
		#region constructor

		/// <summary>
		/// Does no work and keeps no state, so building this object through CreateLorleVo has no
		/// side effects.
		/// </summary>
		public LorleVoImplementation()
		{

		}

		#endregion
		#endregion
    }
}
