// A namespace that 016's EEVB measurements control imports and no part holds; declared so that the
// import resolves (nothing of it is used).
namespace Turandot.Channel { }
