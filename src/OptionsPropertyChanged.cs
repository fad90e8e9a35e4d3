/*
 * Delegate signature passing the sender and the changed property's name as a string.
 */
using System.Runtime.CompilerServices;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);
