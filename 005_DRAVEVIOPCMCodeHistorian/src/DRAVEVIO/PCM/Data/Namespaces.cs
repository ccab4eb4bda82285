// Namespaces that the first commit's files import but that hold nothing the build uses.
namespace DRAVEVIO.PCM.Data.Authorization { }
namespace DRAVEVIO.PCM.Data.DataService.Projects { }
namespace DRAVEVIO.PCM.Data.Helpers.DatabaseUpgrading { }
namespace DRAVEVIO.PCM.Data.IDs { }
namespace DRAVEVIO.PCM.Data.Messages { }
namespace DRAVEVIO.PCM.Data.Exceptions.ServerExceptions { }
namespace DRAVEVIO.PCM.Data.Utility { }
namespace DRAVEVIO.PCM.Data.Resources { }
namespace DRAVEVIO.PCM.Data.Resource { }
namespace DRAVEVIO.PCM.Configuration { }
namespace DRAVEVIO.PCM.Utils { }
namespace DRAVEVIO.Database { }
namespace DRAVEVIO.Database.Helpers { }
