// Stands in for the namespaces of outside libraries that src/ imports with `using` but never
// takes a type from: iutil, JaldeLia.Common, RenmeVia, Happy.TileSystem, com.ootii.Messages and
// ArabicSupport. Each holds one empty placeholder so that its `using` compiles.
namespace iutil { internal class NamespacePlaceholder { } }
namespace JaldeLia.Common { internal class NamespacePlaceholder { } }
namespace RenmeVia { internal class NamespacePlaceholder { } }
namespace Happy.TileSystem { internal class NamespacePlaceholder { } }
namespace com.ootii.Messages { internal class NamespacePlaceholder { } }
namespace ArabicSupport { internal class NamespacePlaceholder { } }
