namespace Plugins_Placeholder { class X {} }
