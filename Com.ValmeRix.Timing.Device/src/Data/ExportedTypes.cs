// The device library's assembly is exported: the project file (TimingProject) takes the types it
// marks [VM] (the families' designs) into its serializer's known types.
[assembly: A.VM]
