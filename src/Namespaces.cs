// Namespaces that files import without using anything from them.
namespace Kingdom
{
}

