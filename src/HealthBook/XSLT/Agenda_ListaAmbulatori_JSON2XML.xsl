<!-- Agenda cloud, web API, ListaAmbulatori: medical/surgeries to AMBULATORI/AMBULATORIO. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <AMBULATORI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO[id]">
        <AMBULATORIO id="{id}" descrizione="{name}" />
      </xsl:for-each>
    </AMBULATORI>
  </xsl:template>
</xsl:stylesheet>
