// The game's namespaces that scripts name only in using directives: a namespace exists once it holds a type.
namespace AccountManagement { static class NamespaceMark { } }
namespace AssistUtil { static class NamespaceMark { } }
namespace ConstValue { static class NamespaceMark { } }
namespace Core { static class NamespaceMark { } }
namespace CreaturesMessageData { static class NamespaceMark { } }
namespace GameDataArrange { static class NamespaceMark { } }
namespace GameDefine { static class NamespaceMark { } }
namespace Global.EventOrObstacle { static class NamespaceMark { } }
namespace Measures { static class NamespaceMark { } }
namespace Mitarix { static class NamespaceMark { } }
namespace Moo { static class NamespaceMark { } }
namespace Network { static class NamespaceMark { } }
namespace Protocol { static class NamespaceMark { } }
namespace ReadyOnlyTables { static class NamespaceMark { } }
namespace TableMixRecipeDefine { static class NamespaceMark { } }
namespace creatures.Device { static class NamespaceMark { } }
namespace LocalData { class State { } }
