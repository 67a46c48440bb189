class PluginsPlaceholder { }
