<?xml version="1.0"?>
<!-- Stand-in for the Windows Phone XAML build step (see Xaml.targets): writes the partial class of one .xaml. The root
     Application also gets the Main that hands the app to the console device, which stands in for the phone. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text" />
  <xsl:param name="uri" />

  <xsl:template name="last">
    <xsl:param name="name" />
    <xsl:choose>
      <xsl:when test="contains($name, '.')">
        <xsl:call-template name="last"><xsl:with-param name="name" select="substring-after($name, '.')" /></xsl:call-template>
      </xsl:when>
      <xsl:otherwise><xsl:value-of select="$name" /></xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <xsl:template match="*" mode="type">
    <xsl:choose>
      <xsl:when test="starts-with(namespace-uri(), 'clr-namespace:')"><xsl:value-of select="substring-before(substring-after(namespace-uri(), ':'), ';')" /></xsl:when>
      <xsl:otherwise>System.Windows.Controls</xsl:otherwise>
    </xsl:choose>.<xsl:value-of select="local-name()" />
  </xsl:template>

  <xsl:template match="/*">
    <xsl:variable name="class"><xsl:call-template name="last"><xsl:with-param name="name" select="@x:Class" /></xsl:call-template></xsl:variable>
    <xsl:text>namespace </xsl:text><xsl:value-of select="substring(@x:Class, 1, string-length(@x:Class) - string-length($class) - 1)" />
{
    public partial class <xsl:value-of select="$class" />
    {
<xsl:for-each select="//*[@x:Name]">        internal <xsl:apply-templates select="." mode="type" /><xsl:value-of select="concat(' ', @x:Name)" />;
</xsl:for-each>
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("<xsl:value-of select="$uri" />", System.UriKind.Relative));
<xsl:for-each select="//*[@x:Name]">            this.<xsl:value-of select="@x:Name" /> = (<xsl:apply-templates select="." mode="type" />)this.FindName("<xsl:value-of select="@x:Name" />");
</xsl:for-each>        }
<xsl:if test="local-name() = 'Application'">
        public static void Main()
        {
            WindowsPhone.Device.Run(typeof(<xsl:value-of select="$class" />));
        }
</xsl:if>    }
}
</xsl:template>
</xsl:stylesheet>
