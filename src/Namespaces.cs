// Namespaces RaceManager imports from the RetroCash framework build; nothing in them is used
namespace Controls
{
}

namespace Timer
{
}

namespace PowerUps
{
}
