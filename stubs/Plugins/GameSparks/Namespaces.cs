// Stand-in for the GameSparks SDK's namespaces, written for this project. The game only names them in
// `using` lines; a C# namespace needs a type, so each holds one unused internal placeholder.
namespace GameSparks.Api { internal static class Placeholder { } }
namespace GameSparks.Api.Requests { internal static class Placeholder { } }
namespace GameSparks.Api.Messages { internal static class Placeholder { } }
namespace GameSparks.Api.Responses { internal static class Placeholder { } }
namespace GameSparks.Core { internal static class Placeholder { } }
