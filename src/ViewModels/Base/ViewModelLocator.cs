/*
 * Holds one shared Unity container that maps service interfaces to implementations and registers
 * view models, so they can be built with their dependencies injected. The static instance is
 * created when the type is first used, and its constructor performs every registration. Resolve
 * therefore works as soon as ViewModelLocator.Instance is read. Most mappings are transient,
 * giving a new object on each resolve; INavigationService is registered as a container-wide
 * singleton.
 */
using System;
using Unity;
using ObroTra.Services;
using ObroTra.Interfaces;
using ObroTra.ViewModels;
using ObroTra.Pages;

namespace ObroTra.ViewModels.Base
{
    /// <summary>
    /// View model locator.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// The instance.
        /// </summary>
        private static readonly ViewModelLocator _instance = new ViewModelLocator();

        /// <summary>
        /// The unity container.
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static ViewModelLocator Instance
        {
            // Backed by a static readonly field, so every caller shares the same container and its
            // registrations.
            get { return _instance; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObroTra.ViewModels.Base.ViewModelLocator"/> class.
        /// </summary>
        protected ViewModelLocator()
        {
            // Create the IoC container
            _unityContainer = new UnityContainer();

            // Services
            _unityContainer.RegisterType<IRequestProvider, RequestProvider>();
            _unityContainer.RegisterType<IDialogService, DialogService>();
            // Registered as a singleton so every view model that asks for navigation receives the
            // same object; the other services here are transient.
            this.RegisterSingleton<INavigationService, NavigationService>();

            // Each service that takes an IRequestProvider gets a fresh RequestProvider, because
            // that mapping above is transient.
            _unityContainer.RegisterType<IAuthenticationService, AuthenticationService>();
            _unityContainer.RegisterType<IProfileService, ProfileService>();
            _unityContainer.RegisterType<IOfferedItemService, OfferedItemService>();
            _unityContainer.RegisterType<IRegistrationService, RegistrationService>();
            _unityContainer.RegisterType<IRouteService, RouteService>();
            _unityContainer.RegisterType<ISettingsService, SettingsService>();
            _unityContainer.RegisterType<IMemberPointService, MemberPointService>();
            _unityContainer.RegisterType<ISponsorshipService, SponsorshipService>();
            _unityContainer.RegisterType<INotificationService, NotificationService>();
            _unityContainer.RegisterType<IVoucherService, VoucherService>();
            _unityContainer.RegisterType<IPurchaseService, PurchaseService>();
            _unityContainer.RegisterType<ICartService, CartService>();

            // View models
            _unityContainer.RegisterType<LoginViewModel>();
            // View models are registered by concrete type; Unity picks a constructor and fills its
            // interface parameters from the mappings above, e.g. VoucherViewModel receives a
            // VoucherService for IVoucherService.
            _unityContainer.RegisterType<MenuViewModel>();
            _unityContainer.RegisterType<HomeViewModel>();
            _unityContainer.RegisterType<SignUpViewModel>();
            _unityContainer.RegisterType<ProfileViewModel>();
            _unityContainer.RegisterType<AdvantageViewModel>();
            _unityContainer.RegisterType<OfferedItemService>();
            _unityContainer.RegisterType<StoreViewModel>();
            _unityContainer.RegisterType<AboutViewModel>();
            _unityContainer.RegisterType<EventViewModel>();
            _unityContainer.RegisterType<BrochureViewModel>();
            _unityContainer.RegisterType<StoreDetailViewModel>();
            _unityContainer.RegisterType<PasswordViewModel>();
            _unityContainer.RegisterType<MemberPointViewModel>();
            _unityContainer.RegisterType<SponsorshipViewModel>();
            _unityContainer.RegisterType<NotificationViewModel>();
            _unityContainer.RegisterType<TransferPointViewModel>();
            _unityContainer.RegisterType<PurchaseViewModel>();
            _unityContainer.RegisterType<PurchaseDetailViewModel>();
            _unityContainer.RegisterType<DiscountViewModel>();
            _unityContainer.RegisterType<ScanViewModel>();
            _unityContainer.RegisterType<CatalogViewModel>();
            _unityContainer.RegisterType<ItemDetailViewModel>();
            _unityContainer.RegisterType<CartViewModel>();
            _unityContainer.RegisterType<CardViewModel>();
            _unityContainer.RegisterType<PromoViewModel>();
            _unityContainer.RegisterType<FAQViewModel>();
            _unityContainer.RegisterType<VoucherViewModel>();
            _unityContainer.RegisterType<NoticeViewModel>();
            _unityContainer.RegisterType<MainViewModel>();
        }

        /// <summary>
        /// Resolve the specified T type.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        public T Resolve<T>()
        {
            // Unity throws ResolutionFailedException when the type or one of its dependencies
            // cannot be built.
            return _unityContainer.Resolve<T>();
        }

        /// <summary>
        /// Resolve the specified type.
        /// </summary>
        /// <param name="type">Type.</param>
        public object Resolve(Type type)
        {
            return _unityContainer.Resolve(type);
        }

        /// <summary>
        /// Register the specified instance.
        /// </summary>
        /// <param name="instance">Instance.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void Register<T>(T instance)
        {
            // Later resolves of T return this same object, replacing any earlier mapping for T.
            _unityContainer.RegisterInstance<T>(instance);
        }

        /// <summary>
        /// Register this instance.
        /// </summary>
        /// <typeparam name="TInterface">The 1st type parameter.</typeparam>
        /// <typeparam name="T">The 2nd type parameter.</typeparam>
        public void Register<TInterface, T>() where T : TInterface
        {
            // Calling this for an interface that is already mapped overrides the earlier mapping
            // for subsequent resolves.
            _unityContainer.RegisterType<TInterface, T>();
        }

        /// <summary>
        /// Registers the singleton.
        /// </summary>
        /// <typeparam name="TInterface">The 1st type parameter.</typeparam>
        /// <typeparam name="T">The 2nd type parameter.</typeparam>
        public void RegisterSingleton<TInterface, T>() where T : TInterface
        {
            // ContainerControlledLifetimeManager makes the first resolve create the object, which
            // the container then keeps and returns on every later resolve.
            _unityContainer.RegisterType<TInterface, T>(new Unity.Lifetime.ContainerControlledLifetimeManager());
        }
    }
}
