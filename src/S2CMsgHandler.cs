/// <summary>
/// Handles a message from the server, on the main thread (MsgFactory.runS2CMsg).
/// </summary>
public delegate void S2CMsgHandler (S2CMsg msg);
