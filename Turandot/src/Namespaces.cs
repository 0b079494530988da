// A namespace that the EEVB measurements control imports and no type holds; declared so that the
// import resolves (nothing of it is used).
namespace Turandot.Channel { }
