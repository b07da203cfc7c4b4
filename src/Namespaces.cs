// Namespaces that the code imports (`using`) but that hold no type in this repository.
namespace Drawing6 { }
namespace ali { }
namespace aqx { }
namespace cb { }
namespace chx { }
namespace ciy { }
namespace cnv { }
namespace er { }
namespace gw { }
