// Stand-in for the Tools name generator: only the type that a ViewModelAdaptor field needs.
namespace Tools
{
    public class MarkovNameGenerator { }
}
