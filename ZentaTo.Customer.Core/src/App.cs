using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace ZentaTo.Customer.Core
{
    public class App : MvxApplication
    {
        /// <summary>
        /// True in development builds; only the environment dialog reads it.
        /// </summary>
        public static bool DevMode { get; set; }

        public override void Initialize()
        {
            // Every creatable type whose name ends in "Services" is registered under each of the
            // interfaces it implements, as a lazily created singleton. A type that does not follow
            // this naming rule is not registered by this call.
            CreatableTypes()
                .EndingWith("Services")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // AppStart takes over the choice of the first screen in place of the default first
            // view model.
            RegisterCustomAppStart<AppStart>();
        }
    }
}
