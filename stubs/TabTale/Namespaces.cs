// Placeholders for publisher SDK namespaces the game imports but takes no type from: a `using` needs its
// namespace to hold a type, so each holds one empty placeholder type.
namespace TabTale.Applications { public static class TabTaleApplicationsNamespacePlaceholder { } }
namespace TabTale.Commands { public static class TabTaleCommandsNamespacePlaceholder { } }
namespace TabTale.Factories { public static class TabTaleFactoriesNamespacePlaceholder { } }
namespace TabTale.IAPs { public static class TabTaleIAPsNamespacePlaceholder { } }
namespace TabTale.Payments { public static class TabTalePaymentsNamespacePlaceholder { } }
namespace TabTale.Plugins.TPDCDistribution { public static class TabTaleTPDCDistributionNamespacePlaceholder { } }
namespace TabTale.Published { public static class TabTalePublishedNamespacePlaceholder { } }
namespace TabTale.Publishing { public static class TabTalePublishingNamespacePlaceholder { } }
namespace TabTale.Services { public static class TabTaleServicesNamespacePlaceholder { } }
namespace com.tabtale.adsdk { public static class TabTaleAdSdkNamespacePlaceholder { } }
namespace com.tabtale.analytics { public static class TabTaleAnalyticsNamespacePlaceholder { } }
namespace com.tabtale.publishingsdk { public static class TabTalePublishingSdkNamespacePlaceholder { } }
