// Callback of a popup window's button
public delegate void PopupCB();
