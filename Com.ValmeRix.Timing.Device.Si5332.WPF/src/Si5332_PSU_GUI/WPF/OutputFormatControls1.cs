namespace Si5332_PSU_GUI.WPF {
}
