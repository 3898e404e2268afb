// Stands in for 2D Toolkit's tk2dSprite, a plain sprite (see tk2dBaseSprite).
public class tk2dSprite : tk2dBaseSprite
{
}
