// Namespaces that files name in a using directive and that hold no class of this part.
namespace TalteVan.DPDialog { }
namespace TalteVan.EPDM.Forms.InformationViewer { }
namespace SOLROTIA.FrameWork.SolidWorks.Interop { }
