// Namespaces of the maker's own libraries that src imports; nothing from them is used.
namespace Autonomy.Aesthetics { }
namespace Autonomy.PostProcessing { }
namespace Beam.FMOD { }
namespace Beam.Interaction { }
namespace Beam.Localization { }
namespace Beam.Networking { }
namespace Beam.Players { }
namespace Beam.Players.Diagnostics { }
namespace CatProtocol { }
namespace CGT { }
namespace Generators { }
namespace RFLib { }
