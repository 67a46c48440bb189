// Stand-in of NGUI (BetterList<T>), written from the callers in src/ (a parameter type only).
public class BetterList<T> { }
