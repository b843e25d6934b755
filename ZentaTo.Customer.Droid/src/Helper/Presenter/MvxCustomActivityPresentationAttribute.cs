/*
 * Marks an activity view for the custom presenter and carries the enter and exit animation
 * resource ids that the presenter applies right after starting the activity. int.MinValue stands
 * for "no animation". The int constructor takes the ids directly. The string constructor resolves
 * animation names to ids in the app's "anim" resources through the application context.
 */
using System;
using Android.OS;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ZentaTo.Customer.Droid.Helper.Presenter
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxCustomActivityPresentationAttribute : MvxActivityPresentationAttribute
    {
        /// <summary>
        /// These sentinels are static and mutable, and they only seed the property defaults at the
        /// moment an attribute instance is constructed.
        /// </summary>
        public static int DefaultEnterAnimation = int.MinValue;
        public static int DefaultExitAnimation = int.MinValue;

        public int EnterAnimation { get; set; } = DefaultEnterAnimation;
        public int ExitAnimation { get; set; } = DefaultExitAnimation;

        public MvxCustomActivityPresentationAttribute()
        {
        }

        public MvxCustomActivityPresentationAttribute(int enterAnimation = int.MinValue,
            int exitAnimation = int.MinValue)
        {
            EnterAnimation = enterAnimation;
            ExitAnimation = exitAnimation;
        }

        /// <summary>
        /// Looks the names up through the IMvxAndroidGlobals service resolved from IoC, so that
        /// service must be registered before the attribute is instantiated. GetIdentifier returns 0
        /// for an unknown name, and that 0 is stored as-is rather than as int.MinValue.
        /// </summary>
        public MvxCustomActivityPresentationAttribute(string enterAnimation = default, string exitAnimation = default)
        {
            var context = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;
            EnterAnimation = !string.IsNullOrEmpty(enterAnimation)
                ? context.Resources.GetIdentifier(enterAnimation, "anim", context.PackageName)
                : int.MinValue;
            ExitAnimation = !string.IsNullOrEmpty(exitAnimation)
                ? context.Resources.GetIdentifier(exitAnimation, "anim", context.PackageName)
                : int.MinValue;
        }
    }
}
