/*
 * Exposes one lazily created ILorleVo through static properties: the first read of IsSupported or
 * Current runs CreateLorleVo, and later reads reuse the stored instance.
 */
using System;

namespace LorleVo
{
	public static class CrossLorleVo
	{
        /// <summary>
        /// PublicationOnly lets threads that race on the first read each run the factory, and the
        /// first result is kept for all; an exception from the factory is not cached, so a later
        /// read tries again.
        /// </summary>
        static Lazy<ILorleVo> implementation = new Lazy<ILorleVo>(() => CreateLorleVo(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Gets whether an implementation is available
        /// </summary>
        public static bool IsSupported
        {
            get
            {
                // Reading Value here runs the factory on first use, so checking support also
                // creates the instance.
                return implementation.Value == null ? false : true;
            }
        }

        /// <summary>
        /// Current implementation to use
        /// </summary>
        public static ILorleVo Current
        {
            get
            {
                var ret = implementation.Value;
                // CreateLorleVo never returns null, so this branch is not taken.
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static ILorleVo CreateLorleVo()
        {
			return new LorleVoImplementation();
        }

        /// <summary>
        /// Only builds the exception; the caller throws it, as Current does.
        /// </summary>
        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
	}
}
