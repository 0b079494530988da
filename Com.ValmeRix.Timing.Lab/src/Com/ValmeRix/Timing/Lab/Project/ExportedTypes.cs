// The Timing Lab assembly is exported: a Lab project's file (LabProject, whose Auto_Serialize_Exported_Types
// is on) takes the script items it marks [VT] into its serializer's known types.
[assembly: A.VM]
