// Namespaces of the maker's own libraries that src imports; nothing from them is used.
namespace Autonomy.Aesthetics { }
namespace Beam.FMOD { }
namespace Beam.Interaction { }
namespace Beam.Localization { }
namespace Beam.Networking { }
namespace CatProtocol { }
namespace Generators { }
namespace RFLib { }
